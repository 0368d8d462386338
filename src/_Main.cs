/*
 * Scene entry point that keeps a static instance, seeds saved settings on first launch, sets up
 * global handlers and SDKs, and moves play between the _Normal and _Game states. Awake builds
 * everything, and Start waits a few frames before entering the normal state. The _Normal_* and
 * _Game_* methods exit one state and enter the other, and the static coroutine helpers run on
 * _Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dranovex.ADSDK;
using Dranovex.CalvoRo;
using Obberel;
using UnityEngine;
using UnityEngine.SceneManagement;

public class _Main : MonoBehaviour
{
    public static _Main _Instance;
    
    public event Action _OnFocusIn;
    public event Action _OnFocusOut;

    _Normal _normal;
    _Game _game;

    public bool _IsPause;

    public _ColorHandle _colorHandle;
    public _RoleCtrl _roleCtrl;

    public _ViewModel<OperationModel> _operationModel;

    void Awake()
    {
        // Set first because Do, Stop and WaitUnPauseTime read _Instance.
        _Instance = this;

        // Must run before _CreateGlobal, which reads prefCurOperationModel.
        _SetPlayerPrefs();
        _CreateGlobal();

        AppLogger.init(_Config._GetLuobokey(), CalvoRo.GetChannelNAME());
        AppLogger.enableCrashReport();
        AppLogger.enableOnlineConfig();
        
        _CreateNormal();
        _CreateGame();

        // Debug.Log output is suppressed from here on.
        Debug.logger.logEnabled = false;
        
        CalvoRoHandle.Init(0, "YOUR_APP_SECRET", 
            true, true, true, false, false, CAScreenOrientation.Portrait, false, 10);

        
        // A missing key reads as 0, so ads start unless the remove-ad flag is positive.
        bool isRemoveAd = PlayerPrefs.GetInt("prefHadRemoveAd") > 0;
        if (!isRemoveAd)
        {
            ADSDK.InitYumi("YOUR_YUMI_APP_ID");
        }
    }

    void _SetPlayerPrefs()
    {
        // First launch only: a missing or zero prefNeedReset writes all the defaults, then sets
        // the flag so later launches keep their saved values.
        if (PlayerPrefs.GetInt("prefNeedReset", 0) == 0)
        {
            PlayerPrefs.SetInt("prefNeedReset", 1);

            PlayerPrefs.SetInt("prefCurScore", 0);
            PlayerPrefs.SetInt(_Config._prefBestScore, 0);
            PlayerPrefs.SetInt(_Config._prefBreakRecord, 0);
            
            PlayerPrefs.SetInt("prefCurOperationModel", 0);
            PlayerPrefs.SetInt(_Config._prefUpdateMap, 0);
            PlayerPrefs.SetInt(_Config._prefSoundState, 0);

            PlayerPrefs.SetInt("prefPropertyBoostNum", 0);
            PlayerPrefs.SetInt("prefPropertyBuyBackNum", 0);
            PlayerPrefs.SetInt("prefPropertyRoleNum", 0);
            
            PlayerPrefs.SetInt("prefTaskLocked", 0);
            PlayerPrefs.SetInt("prefTaskNextUpdateTime", 0);
            PlayerPrefs.SetInt("prefTaskScore", 0);
            PlayerPrefs.SetInt("prefTaskIndex", 0);

            PlayerPrefs.SetString("prefRoleUnlock", "1");
            PlayerPrefs.SetInt("prefRoleNowIndex", 0);

            PlayerPrefs.SetInt("prefPassedGuide", 0);
            PlayerPrefs.SetInt("prefOpenedRanking", 0);
           
            PlayerPrefs.SetInt("prefHadRemoveAd", 0); 
        }
    }
    
    void _CreateNormal()
    {
        _normal = new _Normal();
    }

    public void _Normal_Home_StartGame()
    {
        // Ignored while a game is running. The three start methods differ only in the number
        // passed to _game._In: 0, 1 or 2.
        if (_game._isRunning) return;
        _normal.Exit();
        _game._In(0);
    }

    public void _Normal_CA_StartGame()
    {
        if (_game._isRunning) return;
        _normal.Exit();
        _game._In(1);
    }

    public void _Normal_Mission_StartGame()
    {
        if (_game._isRunning) return;
        _normal.Exit();
        _game._In(2);
    }

    void _CreateGame()
    {
        _game = new _Game();
    }

    public void _Game_GameOver()
    {
        _game.Exit();
        // Game over and going home differ only in the flag passed to _normal._In.
        _normal._In(false);
    }

    public void _Game_GoHome()
    {
        _game.Exit();
        _normal._In(true);
    }

    void _CreateGlobal()
    {
        Application.targetFrameRate = 60;

        WaitThenDo(1f, _Config._UpdatePrice);

        _LanguageHandle._Init();
        
        _colorHandle = new _ColorHandle();

        _AudioHandle._Init();

        _roleCtrl = new _RoleCtrl();

        _operationModel = new _ViewModel<OperationModel>();
        _operationModel._Value = (OperationModel) PlayerPrefs.GetInt("prefCurOperationModel");
        // Subscribed after the saved value is loaded, so loading it does not write it back.
        _operationModel._OnChange += (model) =>
        {
            PlayerPrefs.SetInt("prefCurOperationModel", (int) model);
        };
        
    }

    public void _SwitchOperationModel()
    {
        // Adds 1 modulo 2, so Relatively and Follow alternate; setting _Value fires _OnChange,
        // which saves the new mode.
        _operationModel._Value = (OperationModel)((int) (_operationModel._Value + 1) % 2);
    }
    
    IEnumerator Start()
    {
        // _colorHandle starts one frame into Start, and the normal state opens three frames after
        // that.
        yield return null;
        _colorHandle._Start();
        yield return null;
        yield return null;
        yield return null;
        _normal._In(true);
        CalvoRoHandle.OnGameLoaded();
    }

    private void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus)
        {
            // DoAction skips the call when nothing has subscribed.
            Tools.DoAction(_OnFocusIn);
        }
        else
        {
            Tools.DoAction(_OnFocusOut);
        }
    }

    #region 静态方法调用

    /// <summary>
    /// 延迟执行
    /// </summary>
    public void WaitThenDo(float time, Action action)
    {
        StartCoroutine(WaitDo(time, action));
    }

    IEnumerator WaitDo(float time,Action action)
    {
        yield return new WaitForSeconds(time);
        // The action has no null check, so a null action throws when the delay ends.
        action();
    }

    public static void Do(IEnumerator routine)
    {
        if (routine == null) return;
        // StopCoroutine stops a routine only when given the same enumerator object that was passed
        // to Do.
        _Instance.StartCoroutine(routine);
    }

    public static void Stop(IEnumerator routine)
    {
        if (routine == null) return;
        _Instance.StopCoroutine(routine);
    }

    /// <summary>
    /// Returns an enumerator that does nothing until started, for example through Do; the callback
    /// gets the bytes once the request finishes.
    /// </summary>
    public static IEnumerator LoadBytes(string path, Action<byte[]> action)
    {
        var www = new WWW(path);
        yield return www;
        action(www.bytes);
    }

    public static IEnumerator LoadWWW(string path, Action<WWW> action)
    {
        var www = new WWW(path);
        yield return www;
        action(www);
    }

    public IEnumerator WaitUnPauseTime(float time)
    {
        while (time > 0f)
        {
            yield return null;
            // Frames while _IsPause is set do not count, so a pause lengthens the wait by its own
            // length.
            if (_Instance._IsPause) continue;
            time -= Time.deltaTime;
        }
    }
    #endregion
}
