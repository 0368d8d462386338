/*
 * Acts as the persistent top-level state that owns the home screen and its substates: settings,
 * box opening and role. The constructor builds the view and its start/stop hooks first, then
 * creates each substate. Home, setting, open-box and role switch among themselves by calling back
 * into this object's _Home_*, _Setting_Close, _OpenBox_GoHome and _Role_GoHome methods.
 * CalvoRoHandle events are wired in two ways: the coin display stays subscribed for the object's
 * lifetime, while push-open and accept-mission handlers are attached on start and detached on
 * stop. Ranking, challenge and user-center pages all end in _OnCAPageClose.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Dranovex.ADSDK;
using Dranovex.CalvoRo;

//持续状态   常规状态
public partial class _Normal : _State
{
    /// <summary>
    /// View for the normal UI; it is created before the substates, so _CreateOpenBox can hook into
    /// it.
    /// </summary>
    _NormalView _view;
    //顶级（持续）状态
    _Home _home;
    //子状态
    public _Setting _setting;
    public _OpenBox _openBox;
    public _Role _role;

    public _Normal()
    {
        _CreateMVC();
        _CreatSubState();
    }

    #region MVC
    void _CreateMVC()
    {
        _CreateView();
        _CreateCtrl();
    }

    void _CreateView()
    {
        _view = new _NormalView();
        // Resets the color of the configured material field _角色材质球 to white on every start of this
        // state.
        _OnStart += () => { _Config._Instance._角色材质球.color = Color.white; };//fixbug
        _OnStart += () => { _AudioHandle._Instance._PlayBGM(); };
        _OnStop += () => { _AudioHandle._Instance._StopBGM(); };
        _OnStart += _view._Show;
        _OnStop += _view._Hide;
        // On start the camera bounds tween outward, and on stop they tween back in; see
        // _NormalView for the positions.
        _OnStart += _view._HideBound;
        _OnStop += _view._ShowBound;
    }

    void _CreateCtrl()
    {
        // Refreshes the coin label from the current credit on every start, because the change
        // event below reports only later changes.
        _OnStart += () => { _view._OnCACoinChange(CalvoRoHandle.GetCurrentCredit()); };
        // This subscription is never removed, so the label keeps updating even while the state is
        // stopped.
        CalvoRoHandle.onCACoinChange += _view._OnCACoinChange;
        _view._btn_ShowCA.onClick.AddListener(_ShowUserCenter);
        
        // Push and mission handlers are paired subscribe/unsubscribe lambdas, so they react only
        // while this state is running.
        _OnStart += () => { CalvoRoHandle.onPushOpen += _OnPushOpen; };
        _OnStop += () => { CalvoRoHandle.onPushOpen -= _OnPushOpen; };

        _OnStart += () => { CalvoRoHandle.onAcceptMission += _OnAcceptMission; };
        _OnStop += () => { CalvoRoHandle.onAcceptMission -= _OnAcceptMission; };
    }

    public void _ShowUserCenter()
    {
        // Subscribes before showing the page; _OnCAPageClose removes this handler again when the
        // page closes.
        CalvoRoHandle.onUserCenterClose += _OnCAPageClose;
        CalvoRoHandle.ShowUserCenter();
    }

    /// <summary>
    /// Clears any tips and returns to home before opening the page the push asks for. "tag" and
    /// unknown types stop at home.
    /// </summary>
    void _OnPushOpen(string type, string message)
    {
        _Tip._Instance._HideAllTip();
        _SwitchState(_home);
        switch (type)
        {
            case "top":
                _SwitchDefaultRanking();
                break;
            case "challenge":
                _SwitchDefaultChallenge();
                break;
            case "tag":
            default:
                break;
        }
    }

    /// <summary>
    /// Starts a mission game from home, then turns off the SDK loading overlay.
    /// </summary>
    void _OnAcceptMission()
    {
        _Tip._Instance._HideAllTip();
        _SwitchState(_home);
        _home._Mission_StartGame();
        CALoadingScript.Instance.ShowLoading(false);
    }
    #endregion

    /// <summary>
    /// Sets home as the current substate before the base Enter runs, then tells home whether to
    /// show itself in home mode (true by default).
    /// </summary>
    public void _In(bool isHome = true)
    {
        _curState = _home;
        base.Enter();
        _home._ShowHome(isHome);
    }

    /// <summary>
    /// Creation order matters only in that home exists before any handler that switches to it can
    /// fire.
    /// </summary>
    void _CreatSubState()
    {
        _CreateHome();

        _CreateSetting();

        _CreateDefaultRanking();
        _CreateDefalutChallenge();

        _CreateOpenBox();

        _CreateRole();
    }

    #region Home
    void _CreateHome()
    {
        _home = new _Home(this);
    }
    public void _Home_StartGame()
    {
        _Main._Instance._Normal_Home_StartGame();
    }

    public void _Home_Setting()
    {
        _SwitchState(_setting);
    }

    public void _Home_Ranking()
    {
        // The mask is shown at once, and WaitThenDo hides it two seconds later, whatever the
        // ranking check decides.
        _Mask._Instance._Show();
        _Main._Instance.WaitThenDo(2f, _Mask._Instance._Hide);
        _SwitchDefaultRanking();
    }

    public void _Home_Challenge()
    {
        _Mask._Instance._Show();
        _Main._Instance.WaitThenDo(2f, _Mask._Instance._Hide);
        _SwitchDefaultChallenge();
    }

    internal void _Home_OpenBox()
    {
        _SwitchState(_openBox);
    }

    public void _Home_ShowRole()
    {
        _SwitchState(_role);
    }
    #endregion
    #region Setting
    void _CreateSetting()
    {
        _setting = new _Setting(this);
    }

    public void _Setting_Close()
    {
        _SwitchState(_home);
        _home._TxtGuide();
    }
    #endregion
    #region DfaultRanking
    void _CreateDefaultRanking()
    {
        // Lambda handler that is never removed. The mask is shown and hidden in the same call,
        // around the game start.
        CalvoRoHandle.onDefaultPageInvitedChallenge += info =>
        {
            _Tip._Instance._HideAllTip();
            _SwitchState(_home);
            _Mask._Instance._Show();
            _DefaultRanking_InviteChallenge();
            _Mask._Instance._Hide();
        };
    }
    public void _DefaultRanking_InviteChallenge()//在CA端开始游戏，继续挑战用户的成绩
    {
        _home._CA_StartGame();
    }


    /// <summary>
    /// The ranking page opens only if the SDK reports it opened, and that is recorded in the
    /// prefOpenedRanking pref; otherwise a dialog tip shows the not-yet-open text.
    /// </summary>
    void _SwitchDefaultRanking()
    {
        if (CalvoRoHandle.IsRankingOpened())//进入排行榜
        {
            PlayerPrefs.SetInt("prefOpenedRanking", 1);
            CalvoRoHandle.onUserCenterClose += _OnCAPageClose;
            CalvoRoHandle.ShowRankingList();
        }
        else
        {
            _Tip._Instance._dialogTip._Set(_LanguageHandle._GetUnOpeningRankingText(), null, true);
        }
    }
    /// <summary>
    /// Removes one subscription per close and refreshes the home guide text; every page opener in
    /// this class subscribes it before showing.
    /// </summary>
    public void _OnCAPageClose()
    {
        CalvoRoHandle.onUserCenterClose -= _OnCAPageClose;
        _home._TxtGuide();
    }
    #endregion
    #region DefalutChallenge
    void _CreateDefalutChallenge()
    {
        CalvoRoHandle.onDefaultPageAcceptChallenge += info =>
        {
            _Tip._Instance._HideAllTip();
            _SwitchState(_home);
            _Mask._Instance._Show();
            _DefaultChallenge_AcceptChallenge();
            _Mask._Instance._Hide();
        };
    }

    public void _DefaultChallenge_AcceptChallenge()//在CA端开始游戏，继续挑战用户的成绩
    {
        _home._CA_StartGame();
    }

    void _SwitchDefaultChallenge()
    {
        // Unlike ranking, this page opens with no availability check.
        CalvoRoHandle.onUserCenterClose += _OnCAPageClose;
        CalvoRoHandle.ShowChallengeList();
    }
    #endregion
    #region OpenBox
    void _CreateOpenBox()
    {
        // Hides the normal view while the box is open and shows it again when the box state stops.
        _openBox = new _OpenBox(this);
        _openBox._OnStart += _view._Hide;
        _openBox._OnStop += _view._Show;
    }

    internal void _OpenBox_GoHome()
    {
        _SwitchState(_home);
    }
    #endregion
    #region Role
    void _CreateRole()
    {
        _role = new _Role(this);
    }

    public void _Role_GoHome()
    {
        _SwitchState(_home);
        _home._TxtGuide();
    }
    #endregion
}
