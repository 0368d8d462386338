/*
 * Finds the Play panel under the UI root, its immunity button, and the _TouchHandle component on
 * the panel itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class _PlayView : _View {
    public Button _btn_Immunity;
    public _TouchHandle _touchHandel;
    public _PlayView() {
        Transform root = GameObject.Find("UI").transform;
        _trf = root.Find("Play") as RectTransform;
        _btn_Immunity = Handel.GetComponentInChild<Button>(_trf, "_btn_Immunity");
        _touchHandel = _trf.GetComponent<_TouchHandle>();
    }
}
