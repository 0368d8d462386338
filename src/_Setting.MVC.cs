/*
 * Holds the model, view wiring and button handlers of the settings state. The push flag is
 * reloaded from the device on each start, and the view follows it through _OnChange. Purchase
 * restore and buy set the same pref and hide the banner.
 */
using UnityEngine.Events;
using Dranovex.CalvoRo;
using Dranovex.ADSDK;
using Obberel;
using UnityEngine;
public partial class _Setting
{
    _ViewModel<bool> _pushSet;
    void _CreateModel()
    {
        _pushSet = new _ViewModel<bool>();
        // Re-reads the device push state on each start, so settings changed outside the app show
        // up the next time the state opens.
        _OnStart += _InitModel;
    }

    void _InitModel()
    {
        _pushSet._Value = CalvoRoHandle.IsDevicePushOpened();
    }

    void _CreateView()
    {
        _view = new _SettingView();
        _pushSet._OnChange += _view._OnPushStateChange;
        _OnStart += _view._Show;
        _OnStop += _view._Hide;
    }

    void _CreateCtrl()
    {
        _view._btn_Close.onClick.AddListener(_Close);
        _view._btn_Appraise.onClick.AddListener(_Appraise);
        _view._btn_SwitchSound.onClick.AddListener(_SwitchSound);
        _view._btn_SwitchModel.onClick.AddListener(_SwitchModel);
        _view._btn_RecoverBuy.onClick.AddListener(_RecoverBuy);
        _view._btn_RemoveAD.onClick.AddListener(_RemoveAD);
        _view._btn_SetPush.onClick.AddListener(_SetPush);
    }

    void _Close()
    {
        // Plays the exit animation; the parent switches back to home only after the view's
        // 0.4-second delay.
        _view._AnimHide(_father._Setting_Close);
    }
    void _Appraise()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.calvoro.Gluttony");
    }
    void _SwitchSound()
    {
        _AudioHandle._Instance._SwitchSound();
    }

    void _SwitchModel()
    {
        _Main._Instance._SwitchOperationModel();
    }

    void _RecoverBuy()
    {
        CalvoRoHandle.RestorePurchases((info) =>
        {
            if (info.sku == "gluttony.removeads")
            {
                PlayerPrefs.SetInt("prefHadRemoveAd", 1);
                ADSDK.BannerHide();
                // Also hides every later banner load, not only the one on screen now.
                ADSDK.BannerOnLoaded += ADSDK.BannerHide;
                _Tip._Instance._dialogTip._Set(_LanguageHandle._GetRestoreSuccessText(), null, true);
            }
        });
    }

    public void _RemoveAD()
    {
        CalvoRoHandle.Buy("gluttony.removeads", (info) =>
        {
            if (info.sku == "gluttony.removeads")
            {
                PlayerPrefs.SetInt("prefHadRemoveAd", 1);
                ADSDK.BannerHide();
                ADSDK.BannerOnLoaded += ADSDK.BannerHide;
                // Only a successful buy is logged; restore shows a dialog instead.
                AppLogger.onBuy(info.service, info.item, 1, info.value, "@last");
            }
        });
    }

    public void _SetPush()
    {
        // Sends the negated value to the device before flipping the model, so the view label
        // changes after the SDK call.
        CalvoRoHandle.SetDevicePushOnOff(!_pushSet._Value);
        _pushSet._Value = !_pushSet._Value;
    }
}
