/*
 * Finds the normal-screen UI and two camera bound transforms by fixed scene paths. It exposes the
 * coin button and label to _Normal and tweens the bounds in or out along X.
 */
using DG.Tweening;
using Dranovex.CalvoRo;
using Dranovex.ADSDK;
using UnityEngine;
using UnityEngine.UI;




public class _NormalView : _View
{
    public Button _btn_ShowCA;
    public Text _txt_Num;
    Transform _boundRight;
    Transform _boundLeft;
    public _NormalView()
    {
        // Both "Main" and "UI" must exist in the scene when this is constructed; GameObject.Find
        // returns null otherwise.
        Transform Main = GameObject.Find("Main").transform;
        _boundRight = Main.Find("Game/Camera/Right");
        _boundLeft = Main.Find("Game/Camera/Left");

        Transform UI = GameObject.Find("UI").transform;
        _trf = UI.Find("Normal") as RectTransform;
        _btn_ShowCA = Handel.GetComponentInChild<Button>(_trf, "_btn_ShowCA");
        _txt_Num = Handel.GetComponentInChild<Text>(_trf, "_txt_Num");
    }

    internal void _OnCACoinChange(int value)
    {
        _txt_Num.text = value.ToString();
    }

    public void _HideBound()
    {
        // Moves the bounds out to ±4.79 over one second; _ShowBound brings them back to ±3.73.
        _boundRight.DOMoveX(4.79f, 1f);
        _boundLeft.DOMoveX(-4.79f, 1f);
    }
    public void _ShowBound()
    {
        _boundRight.DOMoveX(3.73f, 1f);
        _boundLeft.DOMoveX(-3.73f, 1f);
    }
}
