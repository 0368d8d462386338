/*
 * Finds the settings UI and its buttons by fixed paths, and keeps the sound and control-mode
 * sprites in step with global _ViewModel values. Those change events are subscribed for good in
 * the constructor, and Init resyncs both sprites on every show. The restore-purchase button is
 * hidden unless the channel ID matches one literal.
 */
using Dranovex.CalvoRo;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class _SettingView : _View
{
    public Button _btn_Close;
    public Button _btn_Appraise;
    public Button _btn_SwitchSound;
    public Button _btn_SwitchModel;
    public Button _btn_RecoverBuy;
    public Button _btn_RemoveAD;
    public Button _btn_SetPush;
    Animator _anim_ui;
    Image _img_SoundState;
    Image _img_OperationModel;
    public Text _txt_PushText;
    public _SettingView()
    {
        Transform UI = GameObject.Find("UI").transform;
        _trf = UI.Find("Setting") as RectTransform;
        _anim_ui = _trf.GetComponent<Animator>();
        _btn_RecoverBuy = Handel.GetComponentInChild<Button>(_trf, "UI1/_btn_RecoverBuy");
        // Any channel ID other than this literal hides the restore button; the reference is still
        // kept and wired by the controller.
        if(!CalvoRo.GetChannelID().Equals("000001"))
        {
            _btn_RecoverBuy.gameObject.SetActive(false);
        }
        _btn_RemoveAD = Handel.GetComponentInChild<Button>(_trf, "UI1/_btn_RemoveAD");
        _btn_SetPush = Handel.GetComponentInChild<Button>(_trf, "UI1/_btn_SetPush");
        _txt_PushText = Handel.GetComponentInChild<Text>(_btn_SetPush.transform, "_txt_PushText");
        
        _btn_Close = Handel.GetComponentInChild<Button>(_trf, "UI2/_btn_Close");
        _btn_Appraise = Handel.GetComponentInChild<Button>(_trf, "UI2/Table/_btn_Appraise");
        _btn_SwitchSound = Handel.GetComponentInChild<Button>(_trf, "UI2/Table/_btn_SwitchSound");
        _btn_SwitchModel = Handel.GetComponentInChild<Button>(_trf, "UI2/Table/_btn_SwitchModel");
        _img_SoundState = _btn_SwitchSound.GetComponent<Image>();
        _img_OperationModel = _btn_SwitchModel.GetComponent<Image>();

        // These subscriptions are never removed, so the view keeps listening after it is hidden.
        _AudioHandle._Instance._soundState._OnChange += _OnSoundStateChange;
        _Main._Instance._operationModel._OnChange += _OnOperationModelChange;
        // Pulls the current values on every show, because the change events fire only on later
        // changes.
        _OnShow += Init;
    }

    void Init()
    {
        _OnSoundStateChange(_AudioHandle._Instance._soundState._Value);
        _OnOperationModelChange(_Main._Instance._operationModel._Value);
    }

    public void _AnimHide(System.Action aciton)
    {
        _anim_ui.Play("Out");
        // The callback runs 0.4 seconds after the "Out" animation starts, so the animation can
        // play before the state switches.
        _Main._Instance.WaitThenDo(0.4f, aciton);
    }

    public void _OnSoundStateChange(SoundState state)
    {
        // Sprite arrays are indexed by enum integer value and need one entry per enum member.
        _img_SoundState.sprite = _Config._Instance._音效开关贴图[(int)state];
    }

    public void _OnOperationModelChange(OperationModel model)
    {
        _img_OperationModel.sprite = _Config._Instance._操作模式贴图[(int)model];
    }

    public void _OnPushStateChange(bool value)
    {
        _txt_PushText.text = _LanguageHandle._GetPushText(value);
    }
}
