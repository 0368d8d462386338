/*
 * Pause panel under the TipUI root that exposes its three buttons, shows the sprite for the
 * current operation mode, and plays an Out animation before running a callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class _PauseView : _View {
    public Button _btn_Recover;
    public Button _btn_SwitchModel;
    public Button _btn_GoHome;

    Image _img_OperationModel;
    Animator _anim_ui;

    public _PauseView() {
        Transform root = GameObject.Find("TipUI").transform;
        _trf = root.Find("Pause") as RectTransform;
        _anim_ui = _trf.GetComponent<Animator>();

        _btn_Recover = Handel.GetComponentInChild<Button>(_trf, "UI/_btn_Recover");
        _btn_SwitchModel = Handel.GetComponentInChild<Button>(_trf, "UI/_btn_SwitchModel");
        _btn_GoHome = Handel.GetComponentInChild<Button>(_trf, "UI/_btn_GoHome");

        _img_OperationModel = _btn_SwitchModel.GetComponent<Image>();

        // Subscribed once at construction and never removed; Init also refreshes the sprite on
        // every show.
        _Main._Instance._operationModel._OnChange += _OnOperationModelChange;

        _OnShow += Init;
    }
    void Init() {
        _OnOperationModelChange(_Main._Instance._operationModel._Value);
    }
    public void _OnOperationModelChange(OperationModel model) {
        // The enum's integer value is the index into the sprite array.
        _img_OperationModel.sprite = _Config._Instance._操作模式贴图[(int)model];
    }
    public void _AnimHide(Action aciton) {
        _anim_ui.Play("Out");
        // The action runs 0.44 s after the Out animation starts.
        _Main._Instance.WaitThenDo(0.44f,aciton);
    }
}
