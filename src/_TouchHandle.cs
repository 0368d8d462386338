/*
 * Turns pointer down, up and exit on this UI object into three events raised through
 * Tools.DoAction. _Stop raises touch-up directly so listeners get a release without a pointer
 * event. The required Image gives the object a graphic that pointer events can hit.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using UnityEngine.UI;

[DisallowMultipleComponent]
[RequireComponent(typeof(Image))]
public class _TouchHandle : MonoBehaviour,IPointerDownHandler,IPointerUpHandler,IPointerExitHandler {
    public event Action _OnTouchDown;
    public event Action _OnTouchUp;
    public event Action _OnTouchExit;

    public void _Stop() {
        _OnTouchUp();
    }
    public void OnPointerDown(PointerEventData eventData) {
        Tools.DoAction(_OnTouchDown);
    }
    public void OnPointerUp(PointerEventData eventData) {
        Tools.DoAction(_OnTouchUp);
    }
    public void OnPointerExit(PointerEventData eventData) {
        Tools.DoAction(_OnTouchExit);
    }
}
