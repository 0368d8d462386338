/*
 * A Button that holds back its click. A pointer click plays the click sound, fires the Animator's
 * "Pressed" trigger and shows the mask. The usual Button click runs, and the mask hides, only when
 * _AnimOver is called later.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
[AddComponentMenu("UI/AnimBtn")]
public class _AnimBtn : Button
{
    private Animator _anim;
    protected UnityEngine.EventSystems.PointerEventData _eventData;
    protected override void Awake()
    {
        _anim = GetComponent<Animator>();
    }

    public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        _AudioHandle._Instance._Click();
        // Kept so that _AnimOver can pass the first event to the base click.
        _eventData = eventData;
        _anim.SetTrigger("Pressed");
        _Mask._Instance._Show();
    }
    public void _AnimOver()
    {
        base.OnPointerClick(_eventData);
        _Mask._Instance._Hide();
    }
}
