// 具有挑战赛的新主页

using DG.Tweening;
using Dranovex.ADSDK;
using Dranovex.CalvoRo;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 主页模块
/// </summary>
public class _Home : _State
{
    /// <summary>
    /// Parent state. Navigation from the home page (start game, settings, ranking, challenge, box,
    /// role, user center) is delegated to its methods.
    /// </summary>
    _Normal _father;

    /// <summary>
    /// Score models read back after a game ends. _CreateCtrl binds their changes to the view, and a
    /// change of _curScore also submits the score.
    /// </summary>
    _ViewModel<int> _curScore;
    _ViewModel<int> _bestScore;
    _ViewModel<bool> _breakRecord;

    /// <summary>
    /// 游戏结束的次数
    /// </summary>
    int _EndCount;

    _HomeView _view;

    /// <summary>
    /// Order matters: _CreateCtrl attaches listeners to the buttons and texts that the _HomeView
    /// built in _CreateView looks up, so the view must exist first.
    /// </summary>
    public _Home(_Normal father)
    {
        _father = father;
        _CreateModel();
        _CreateView();
        _CreateCtrl();
    }

    /// <summary>
    /// Defaults used until the online config is read. The first is the chance that an end-of-game
    /// ad is an interstitial; the second is how many game ends apart an ad is considered.
    /// </summary>
    float OutAD_Probability = 0.7f;
    int AD_Interval = 2;

    /// <summary>
    /// 创建模型
    /// </summary>
    void _CreateModel()
    {
        _curScore = new _ViewModel<int>();
        _bestScore = new _ViewModel<int>();
        _breakRecord = new _ViewModel<bool>();

        // The online values are read once, after WaitThenDo's delay of 1, and an empty result
        // keeps the defaults. The probability is parsed with the invariant culture, so a value
        // like "0.5" reads the same under locales that use a comma as the decimal separator.
        _Main._Instance.WaitThenDo(1, () =>
        {
            string probability = Obberel.AppLogger.getOnlineConfig("OutAD_Probability", string.Empty);
            string interval = Obberel.AppLogger.getOnlineConfig("AD_Interval", string.Empty);
            if (!string.IsNullOrEmpty(probability))
            {
                OutAD_Probability = float.Parse(probability, System.Globalization.CultureInfo.InvariantCulture);
            }
            if (!string.IsNullOrEmpty(interval))
            {
                AD_Interval = int.Parse(interval);
            }
        });
    }

    /// <summary>
    /// 初始化模型
    /// </summary>
    void _InitModel(bool isHome)
    {
        // A home visit only refreshes the text guide. A game-end visit counts the ending for
        // _ShowAD and loads the last score, best score and record-break flag into the models.
        if (isHome)
        {
            _TxtGuide();
        }
        else
        {
            _EndCount++;

            _curScore._Value = PlayerPrefs.GetInt("prefCurScore");
            // The stored score and the record flag are consumed once: each is reset to 0 right
            // after reading, so a later visit does not replay the same result.
            PlayerPrefs.SetInt("prefCurScore", 0);

            _bestScore._Value = PlayerPrefs.GetInt(_Config._prefBestScore);

            _breakRecord._Value = PlayerPrefs.GetInt(_Config._prefBreakRecord) > 0;
            PlayerPrefs.SetInt(_Config._prefBreakRecord, 0);
        }
    }

    #region 任务
    event Action<int> _OnCountTime;

    /// <summary>
    /// 开始更新任务刷新时间
    /// </summary>
    void _StartCountTaskUpdateRemainTime()
    {
        // Seconds from now until the time Tools._GetNextLocalTime(21) returns. The enumerator is
        // kept in a field so _StopCountTaskUpdateRemainTime can stop this same instance.
        _subTimeRoutine = _SubTimeRoutine(Tools._GetUnixTime(Tools._GetNextLocalTime(21)) - Tools._GetNowUnixTime());
        _Main.Do(_subTimeRoutine);
    }

    /// <summary>
    /// 停止更新任务刷新时间
    /// </summary>
    void _StopCountTaskUpdateRemainTime()
    {
        _Main.Stop(_subTimeRoutine);
    }

    System.Collections.IEnumerator _subTimeRoutine;
    /// <summary>
    /// Counts the refresh time down once per second for the second timer text. Starting at 3, it
    /// reports 3, 2, 1, 0; on reaching 0 it resets the task through _UnlockTask and restarts from
    /// the next refresh time, so it loops until stopped.
    /// </summary>
    IEnumerator _SubTimeRoutine(int time)
    {
        _OnCountTime(time);

        while (true)
        {
            yield return new WaitForSeconds(1);
            time--;
            _OnCountTime(time);

            if (time == 0)
            {
                _UnlockTask();
                time = Tools._GetUnixTime(Tools._GetNextLocalTime(21)) - Tools._GetNowUnixTime();
            }
        }
    }

    void _SetTask()
    {
        // 刷新任务
        var remainTime = PlayerPrefs.GetInt("prefTaskNextUpdateTime") - Tools._GetNowUnixTime();
        // If the stored refresh time has passed, all task progress is cleared and the next refresh
        // is scheduled. A missing key reads as 0, so on first run the remaining time is negative
        // and this branch also initialises the keys.
        if (remainTime <= 0)
        {
            PlayerPrefs.SetInt("prefTaskNextUpdateTime", Tools._GetUnixTime(Tools._GetNextLocalTime(21)));
            PlayerPrefs.SetInt("prefTaskIndex", 0);
            PlayerPrefs.SetInt("prefTaskScore", 0);
            PlayerPrefs.SetInt("prefTaskLocked", 0);
        }

        // 是否锁住了
        bool isLocked = PlayerPrefs.GetInt("prefTaskLocked") > 0;
        // The view is told the lock state before branching. The locked path shows a countdown to
        // the refresh time; the unlocked path adds the last game's score to the task progress.
        _OnCheckLock(isLocked);
        if (isLocked)
        {
            _LockState();
        }
        else
        {
            _UnlockState();
        }
    }

    System.Action<bool> _OnCheckLock;
    /// <summary>
    /// 锁定状态
    /// </summary>
    void _LockState()
    {
        int time = PlayerPrefs.GetInt("prefTaskNextUpdateTime") - Tools._GetNowUnixTime();
        _StartTimeCount(time);
    }

    System.Action _OnUnlockTask;
    /// <summary>
    /// Clears the lock and progress and schedules the next refresh, then re-runs _SetTask, which
    /// now takes the unlocked path.
    /// </summary>
    void _UnlockTask()
    {
        PlayerPrefs.SetInt("prefTaskLocked", 0);
        PlayerPrefs.SetInt("prefTaskIndex", 0);
        PlayerPrefs.SetInt("prefTaskScore", 0);
        PlayerPrefs.SetInt("prefTaskNextUpdateTime", Tools._GetUnixTime(Tools._GetNextLocalTime(21)));
        _SetTask();
    }
    Action<int> _OnTimeCount;
    IEnumerator _timeCountRoutine;
    /// <summary>
    /// _StopTimeCount is hooked to _OnStop so that leaving the state stops the countdown. It
    /// removes itself again, so the hook does not pile up across starts.
    /// </summary>
    void _StartTimeCount(int time)
    {
        _OnStop += _StopTimeCount;
        _timeCountRoutine = _TimeCountRoutine(time);
        _Main.Do(_timeCountRoutine);
    }

    /// <summary>
    /// Reports time, decrements, and exits once the value goes below 0. Time 2 therefore reports 2,
    /// 1, 0 with two one-second waits, then unlocks the task and unhooks itself.
    /// </summary>
    IEnumerator _TimeCountRoutine(int time)
    {
        while (true)
        {
            if (_OnTimeCount != null)
                _OnTimeCount(time);
            if ((--time) < 0)
                break;

            yield return new WaitForSeconds(1);
        }

        _UnlockTask();
        _StopTimeCount();
    }

    void _StopTimeCount()
    {
        if (_timeCountRoutine != null)
            _Main.Stop(_timeCountRoutine);
        _OnStop -= _StopTimeCount;
    }

    Action<float, int> _OnAddTaskScore;
    /// <summary>
    /// 解锁状态---增加任务积分，并处理积分引起的进度变化，比如是否提示可以打开箱子！
    /// </summary>
    void _UnlockState()
    {
        // The new running total is saved before animating. The bar animates from the old total to
        // the new one against the threshold of the current stage in _任务阶段.
        var lastScore = PlayerPrefs.GetInt("prefTaskScore");
        // Users of the Account type earn double task points. For example, a score of 40 adds 80.
        var addNum = (CalvoRoHandle.GetUserType() == UserType.Account ? 2 : 1) * PlayerPrefs.GetInt("prefCurScore");
        PlayerPrefs.SetInt("prefTaskScore", lastScore + addNum);
        var index = PlayerPrefs.GetInt("prefTaskIndex");

        _Main.Do(_AddScore(lastScore, lastScore + addNum, _Config._Instance._加分速度, _Config._Instance._任务阶段[index]));
    }

    /// <summary>
    /// 加分
    /// </summary>
    IEnumerator _AddScore(float now, float to, float speed, int max)
    {
        // The mask is shown for the length of the animation and hidden after the final report.
        _Mask._Instance._Show();

        // Scores become fractions of the stage threshold, and only the target is capped at 1. With
        // max 100, going from 50 to 130 animates 0.5 to 1. Speed is in fractions per second, so at
        // 0.5 that takes about one second. If the start is already at or past the target, the loop
        // is skipped and only the final value is sent.
        now = now / (max);
        to = to / (max);
        if (to > 1)
            to = 1;

        while (now < to)
        {
            if (_OnAddTaskScore != null)
                _OnAddTaskScore(now, max);

            yield return null;
            now += Time.deltaTime * speed;
        }

        // The loop's last report is below the target, so the exact target is sent once more here.
        _OnAddTaskScore(to, max);
        _Mask._Instance._Hide();
    }

    /// <summary>
    /// Moves to the next stage and resets the score, so points above the threshold are not carried
    /// over. After the last stage of _任务阶段, the task locks until the next refresh. The box opens in
    /// either case.
    /// </summary>
    void _FinishTask()
    {
        var index = PlayerPrefs.GetInt("prefTaskIndex");
        index++;
        PlayerPrefs.SetInt("prefTaskScore", 0);
        PlayerPrefs.SetInt("prefTaskIndex", index);

        if (index >= _Config._Instance._任务阶段.Length)
        {
            _LockTask();
        }

        _OpenBox();
    }

    /// <summary>
    /// Tapping the box shows a tip when the task is locked or the current stage threshold is not
    /// reached yet, and finishes the stage otherwise.
    /// </summary>
    void _ClickBox()
    {
        // 是否锁住了
        bool isLocked = PlayerPrefs.GetInt("prefTaskLocked") > 0;

        if (isLocked)
        {
            _Tip._Instance._dialogTip._Set(_LanguageHandle._GetTaskLockedText(),null,true);
            return;
        }

        var index = PlayerPrefs.GetInt("prefTaskIndex");
        var 积分 = PlayerPrefs.GetInt("prefTaskScore");
        var 积分阶段 = _Config._Instance._任务阶段[index];

        if (积分 >= 积分阶段)
        {
            _FinishTask();
        }
        else
        {
            _Tip._Instance._dialogTip._Set(_LanguageHandle._GetTaskUnfinishedText(),null,true);
        }
    }

    /// <summary>
    /// Locks the task and resets the stage. It also schedules a local push for the next refresh
    /// time, passed as a yyyy-MM-dd HH:mm:ss string.
    /// </summary>
    void _LockTask()
    {
        PlayerPrefs.SetInt("prefTaskIndex", 0);
        PlayerPrefs.SetInt("prefTaskLocked", 1);
        PlayerPrefs.SetInt("prefTaskNextUpdateTime", Tools._GetUnixTime(Tools._GetNextLocalTime(21)));
        CalvoRoHandle.DelayPush("任务解锁", _LanguageHandle._GetTaskUnLockedPushText(), string.Format("{0:yyyy-MM-dd HH:mm:ss}", Tools._GetNextLocalTime(21)));
    }

    #endregion

    /// <summary>
    /// 创建视图
    /// </summary>
    void _CreateView()
    {
        // On stop, the view is hidden and then put back into the home layout (logo shown, end
        // panel hidden), so the next entry starts from that layout.
        _view = new _HomeView();
        _OnStart += _view._Show;
        _OnStop += _view._Hide;
        _OnStop += () => _view._Show(true);
    }

    /// <summary>
    /// 创建控制
    /// </summary>
    void _CreateCtrl()
    {
        // 按钮点击
        _view._btn_StartGame.onClick.AddListener(_StartGame);
        _view._btn_Setting.onClick.AddListener(_Setting);
        _view._btn_Ranking.onClick.AddListener(_Ranking);
        _view._btn_Challenge.onClick.AddListener(_Challenge);
        _view._btn_Role.onClick.AddListener(_ShowRole);
        _view._btn_Share.onClick.AddListener(_ShareScore);

        // 最佳记录
        _curScore._OnChange += _view._OnCurScoreChange;
        _bestScore._OnChange += _view._OnBestScoreChange;
        _breakRecord._OnChange += _view._OnBreakRecordChage;

        // Every change of the current score is submitted. Whether submission succeeds or fails,
        // the text guide is rebuilt afterwards.
        _curScore._OnChange += _SubmitScore;

        // 更新计时器
        _OnStart += _StartCountTaskUpdateRemainTime;
        _OnCountTime += _view._OnLockTimeCount2;
        _OnStop += _StopCountTaskUpdateRemainTime;

        // 任务
        _OnStart += _SetTask;
        _OnCheckLock += _view._OnCheckTaskLock;
        _OnAddTaskScore += _view._OnAddTaskScore;
        _OnUnlockTask += _view._OnUnlockTask;
        _OnTimeCount += _view._OnLockTimeCount;
        // 点击
        _view._btn_OpenBox.onClick.AddListener(_ClickBox);
    }

    void _ShareScore()
    {
        _Tip._Instance._shareTip._ShareScore(PlayerPrefs.GetInt("prefRoleNowIndex"), _bestScore._Value);
    }

    /// <summary>
    /// 提交积分
    /// </summary>
    /// <param name="value"></param>
    void _SubmitScore(int value)
    {
        // The guide panel is hidden while the submission is in flight. It reappears when _TxtGuide
        // picks a new text, since every branch there calls _OnGuideChange.
        _view._panel_Dialog.localScale = Vector3.zero;
        CalvoRoHandle.SubmitScore(value, (category, info) =>
        {
            _TxtGuide();
        }, (err) =>
        {
            _TxtGuide();
        });
    }

    /// <summary>
    /// 开始游戏
    /// </summary>
    void _StartGame()
    {
        // The role is detached from the hiding UI before the Out animation, and the parent starts
        // the game after _AnimHide's delay.
        _view._OnStartGame();
        _view._AnimHide(_father._Home_StartGame);
    }

    /// <summary>
    /// 开始无尽模式
    /// </summary>
    public void _CA_StartGame()
    {
        // Same sequence as _StartGame, but control goes to _Main's endless-mode or level-mode
        // entry instead of the parent.
        _view._OnStartGame();
        _view._AnimHide(_Main._Instance._Normal_CA_StartGame);
    }

    /// <summary>
    /// 开始关卡模式
    /// </summary>
    public void _Mission_StartGame()
    {
        _view._OnStartGame();
        _view._AnimHide(_Main._Instance._Normal_Mission_StartGame);
    }

    /// <summary>
    /// 设置
    /// </summary>
    void _Setting()
    {
        _view._AnimHide(_father._Home_Setting);
    }

    /// <summary>
    /// 排名
    /// </summary>
    void _Ranking()
    {
        // The mask covers the screen for a 0.2 delay before the parent switches pages, then is
        // removed.
        _Mask._Instance._Show();
        _Main._Instance.WaitThenDo(0.2f, () =>
        {
            _father._Home_Ranking();
            _Mask._Instance._Hide();
        });
    }

    /// <summary>
    /// 挑战
    /// </summary>
    void _Challenge()
    {
        _Mask._Instance._Show();
        _Main._Instance.WaitThenDo(0.2f, () =>
        {
            _father._Home_Challenge();
            _Mask._Instance._Hide();
        });
    }

    /// <summary>
    /// 开箱子
    /// </summary>
    void _OpenBox()
    {
        _view._AnimHide(_father._Home_OpenBox);
    }

    /// <summary>
    /// 角色
    /// </summary>
    void _ShowRole()
    {
        _view._AnimHide(_father._Home_ShowRole);
    }

    /// <summary>
    /// 显示其中一种主页
    /// </summary>
    public void _ShowHome(bool isHome)
    {
        // Models are updated first, so the ad choice sees the incremented _EndCount.
        _InitModel(isHome);
        _view._Show(isHome);

        _ShowAD(isHome);
    }

    void _ShowAD(bool isHome)
    {
        // Ads only follow a game end, on every AD_Interval-th one: with 2, after the 2nd, 4th and
        // 6th ending. A random r in [0, 1) below OutAD_Probability picks an interstitial, skipped
        // if ads were removed; otherwise the remaining range is split at its midpoint. With 0.7, r
        // below 0.7 gives an interstitial, 0.7 to 0.85 a Tip ad, and above 0.85 a DoubleGold ad.
        if (!isHome && _EndCount % AD_Interval == 0)
        {
            float itemValue = (float)new System.Random().NextDouble();

            if (itemValue < OutAD_Probability)
            {
                if (PlayerPrefs.GetInt("prefHadRemoveAd") > 0)
                    return;
                ADSDK.InterstitialShow();
            }
            else
            {
                CalvoRoHandle.ShowAd((itemValue > (1 + OutAD_Probability) / 2 ? AdType.DoubleGold : AdType.Tip));
            }
        }
    }

    /// <summary>
    /// 文字引导
    /// </summary>
    public void _TxtGuide()
    {
        // The listeners are removed and the panel hidden first, so a stale guide cannot fire while
        // the user info is loading.
        _view._btn_Dialog.onClick.RemoveAllListeners();
        _view._panel_Dialog.localScale = Vector3.zero;

        // Picks one guide by priority: the ranking hint while ranking is open and the ranking page
        // has never been opened, then a pending rank reward, a login prompt for non-Account users,
        // a challenge message, the role page when prefPropertyRoleNum is above 0, and otherwise a
        // random generic text. Each dialog handler removes itself after one click.
        Action<MyUserBriefInfo> act = info =>
        {
            bool ranking = false;
            bool challenge = false;
            if (PlayerPrefs.GetInt("prefOpenedRanking") < 1 && CalvoRoHandle.IsRankingOpened())
            {
                // 排名
                _view._OnGuideChange(_LanguageHandle._GetGuideRankingText());
                ranking = true;

                _view._btn_Dialog.onClick.RemoveAllListeners();
                _view._btn_Dialog.onClick.AddListener(() =>
                {
                    _father._Home_Ranking();
                    _view._btn_Dialog.onClick.RemoveAllListeners();
                });
            }
            else if (info.hasRankReward)
            {
                // 排名
                _view._OnGuideChange(_LanguageHandle._GetGuideRankingText());
                ranking = true;

                _view._btn_Dialog.onClick.RemoveAllListeners();
                _view._btn_Dialog.onClick.AddListener(() =>
                {
                    _father._Home_Ranking();
                    _view._btn_Dialog.onClick.RemoveAllListeners();
                });
            }
            else if (CalvoRoHandle.GetUserType() != UserType.Account)
            {
                // 不是微信匿名用户
                _view._OnGuideChange(_LanguageHandle._GetGuideLoginText());
                _view._btn_Dialog.onClick.RemoveAllListeners();
                _view._btn_Dialog.onClick.AddListener(() =>
                {
                    _father._ShowUserCenter();
                    _view._btn_Dialog.onClick.RemoveAllListeners();
                });
            }
            else if (info.hasChallengeMSG)
            {
                // 挑战
                _view._OnGuideChange(_LanguageHandle._GetGuideChallengeText());
                challenge = true;

                _view._btn_Dialog.onClick.RemoveAllListeners();
                _view._btn_Dialog.onClick.AddListener(() =>
                {
                    _father._Home_Challenge();
                    _view._btn_Dialog.onClick.RemoveAllListeners();
                });
            }
            else if (PlayerPrefs.GetInt("prefPropertyRoleNum") > 0)
            {
                _view._OnGuideChange(_LanguageHandle._GetGuideRoleText());
                _view._btn_Dialog.onClick.RemoveAllListeners();
                _view._btn_Dialog.onClick.AddListener(() =>
                {
                    _ShowRole();
                    _view._btn_Dialog.onClick.RemoveAllListeners();
                });
            }
            else
            {
                // 其他
                _view._OnGuideChange(_LanguageHandle._GetGuideOtherText(new System.Random().Next(0, _Config._Instance._普通文字引导个数)));
            }

            // A button plays its hint animation only when its branch was chosen; otherwise it
            // returns to Normal.
            _view._anim_Ranking.Play(ranking ? "提示" : "Normal");
            _view._anim_Challenge.Play(challenge ? "提示" : "Normal");
        };

        // With no user data yet, a zeroed info object is used instead of a request. Only the
        // first-visit ranking hint or the login prompt can then be chosen, since Empty is not
        // Account.
        if (CalvoRoHandle.GetUserType() == UserType.Empty)
        {
            // 默认状态（没有初始化或没有请求数据成功的状态）
            act(MyUserBriefInfo.JsonToObject("{\"credit\":0,\"hasRankReward\":false,\"hasChallengeMSG\":false}"));
        }
        else
        {
            // 拉取排名情况
            CalvoRoHandle.GetUserBriefInfo(act);
        }
    }

    void _ShowDefaultHome() { _view._Show(true); }
}

#region 视图
/// <summary>
/// 主页模块视图
/// </summary>
public class _HomeView : _View
{
    // 开始游戏
    public Button _btn_StartGame;

    // 设置
    public Button _btn_Setting;

    // 排名
    public Button _btn_Ranking;
    public Animator _anim_Ranking;

    // 挑战
    public Button _btn_Challenge;
    public Animator _anim_Challenge;

    // 角色
    public Button _btn_Role;
    Transform _roleTable;
    Animator _anim_ui;
    GameObject _logo;

    public Button _btn_Share;

    Animator _anim_Share;

    GameObject _end;
    RectTransform _effect_BreakRecord;
    GameObject _particle_BreakRecord;
    public Text _txt_BestScore;
    public Text _txt_CurScore;

    /// <summary>
    /// 面板，用来提示任务的的进度
    /// </summary>
    public Text _txt_TaskScore;

    /// <summary>
    /// 剩余时间
    /// </summary>
    public Text _txt_TimeCount;

    /// <summary>
    /// 解锁后的剩余时间
    /// </summary>
    public Text _txt_TimeCount2;

    /// <summary>
    /// 进度条
    /// </summary>
    public RectTransform _img_Bar;

    /// <summary>
    /// 开箱子
    /// </summary>
    public Button _btn_OpenBox;

    Animator _anim_OpenBox;

    Text _txt_Guide;

    /// <summary>
    /// 文字引导面板
    /// </summary>
    public RectTransform _panel_Dialog;

    /// <summary>
    /// 文字点击
    /// </summary>
    public Button _btn_Dialog;

    /// <summary>
    /// Every control is looked up by path under UI/Home, so these paths must match the scene
    /// hierarchy.
    /// </summary>
    public _HomeView()
    {
        var ui = GameObject.Find("UI").transform;
        // 获取Home对象，方便大多控件的获取
        _trf = ui.Find("Home") as RectTransform;
        _anim_ui = _trf.GetComponent<Animator>();

        // 开始游戏
        _btn_StartGame = _trf.Find("UI2/_btn_StartGame").GetComponent<Button>();
        // 设置
        _btn_Setting = _trf.Find("UI2/_btn_Setting").GetComponent<Button>();
        // 排名
        _btn_Ranking = _trf.Find("UI2/_btn_Ranking").GetComponent<Button>();
        _anim_Ranking = _btn_Ranking.GetComponent<Animator>();
        // 挑战
        _btn_Challenge = _trf.Find("UI2/_btn_Challenge").GetComponent<Button>();
        _anim_Challenge = _btn_Challenge.GetComponent<Animator>();

        // 角色
        _btn_Role = _trf.Find("UI1/_btn_Role").GetComponent<Button>();

        // Hiding resets the button animators to Normal, and Update(0) applies that pose at once
        // instead of on a later frame.
        _OnHide += () =>
        {
            _anim_Ranking.Play("Normal");
            _anim_Ranking.Update(0);
            _anim_Challenge.Play("Normal");
            _anim_Challenge.Update(0);
            _anim_Share.Play("Normal");
            _anim_Share.Update(0);
        };

        _roleTable = _trf.Find("UI1/_btn_Role/Table");
        // Each show places the currently selected role (prefRoleNowIndex) in the role table and
        // plays its 待机 clip.
        _OnShow += () =>
        {
            int index = PlayerPrefs.GetInt("prefRoleNowIndex");
            _Main._Instance._roleCtrl._Show(_roleTable, index);
            _Main._Instance._roleCtrl._roles[index]._anim.Play("待机");
        };

        // The logo object is chosen once, by language: LOGO_C for Chinese and LOGO_E for anything
        // else.
        _logo = _trf.Find("UI1/LOGO_" + (_LanguageHandle._type == SystemLanguage.Chinese ? "C" : "E")).gameObject;

        _end = _trf.Find("UI1/END").gameObject;

        _txt_CurScore = _trf.GetComponentInChild<Text>("UI1/END/_txt_CurScore");
        _txt_BestScore = _trf.GetComponentInChild<Text>("UI1/END/_txt_BestScore");

        _btn_Share = _trf.GetComponentInChild<Button>("UI1/END/_btn_Share");
        _anim_Share = _btn_Share.GetComponent<Animator>();
        _effect_BreakRecord = _trf.Find("UI1/END/_effect_BreakRecord") as RectTransform;
        _particle_BreakRecord = _effect_BreakRecord.Find("Particle").gameObject;

        _btn_OpenBox = _trf.GetComponentInChild<Button>("UI2/_panel_task/_btn_OpenBox");
        _anim_OpenBox = _btn_OpenBox.GetComponent<Animator>();
        _OnHide += () =>
        {
            _anim_OpenBox.Play("Init");
            _anim_OpenBox.Update(0);
        };
        _txt_TaskScore = _trf.GetComponentInChild<Text>("UI2/_panel_task/_txt_TaskScore");
        _txt_TimeCount = _trf.GetComponentInChild<Text>("UI2/_panel_task/_txt_TimeCount");
        _txt_TimeCount2 = _trf.GetComponentInChild<Text>("UI2/_panel_task/_txt_TimeCount2");
        _img_Bar = _trf.Find("UI2/_panel_task/_img_Bar") as RectTransform;

        _txt_Guide = _trf.GetComponentInChild<Text>("UI1/_panel_Dialog/_txt_Guide");
        // The dialog panel is the guide text's parent and carries the button that _TxtGuide
        // rewires.
        _panel_Dialog = _txt_Guide.transform.parent as RectTransform;
        _btn_Dialog = _panel_Dialog.GetComponent<Button>();
    }

    /// <summary>
    /// The role button moves up out of UI1, and its table is detached, while the Out animation
    /// plays. After 0.4 plus one frame's deltaTime, just after _AnimHide's 0.4 callback, both are
    /// put back and the button's anchored position is restored.
    /// </summary>
    public void _OnStartGame()
    {
        // 使角色不被隐藏
        Transform _ui1 = _btn_Role.transform.parent;
        _btn_Role.transform.SetParent(_ui1.parent);
        _roleTable.SetParent(null);
        _Main._Instance.WaitThenDo(0.4f + Time.deltaTime, () =>
      {
          _btn_Role.transform.SetParent(_ui1);
          _roleTable.SetParent(_btn_Role.transform);
          (_btn_Role.transform as RectTransform).anchoredPosition = new Vector2(0, 35.5999f);
      });
    }

    /// <summary>
    /// The callback runs after a fixed 0.4 delay, not when the Out clip reports completion.
    /// </summary>
    public void _AnimHide(Action aciton)
    {
        _anim_ui.Play("Out");
        _Main._Instance.WaitThenDo(0.4f, aciton);
    }

    public void _Show(bool isHome)
    {
        _logo.SetActive(isHome);
        _end.SetActive(!isHome);
    }

    /// <summary>
    /// Each call resets the effect above its resting place and hides its particles; only a true
    /// value then plays the stamp. With s = 0.05, it drops for 0.15, rises for 0.2 and settles for
    /// 0.15 while tilting in step, ending at 0.5, when the particles turn on. The sound plays when
    /// the sequence is built.
    /// </summary>
    public void _OnBreakRecordChage(bool value)
    {
        _effect_BreakRecord.anchoredPosition = new Vector2(0, 300.70004f);
        _particle_BreakRecord.SetActive(false);

        if (value) _Main._Instance.WaitThenDo(0.7f, () =>
       {
           // 菜单界面破纪录
           float s = 0.05f;
           Sequence anim = DOTween.Sequence();
           anim.Insert(0, _effect_BreakRecord.DOAnchorPosY(78.70004f, 3f * s).SetEase(Ease.InBounce));
           anim.Insert(3f * s, _effect_BreakRecord.DOAnchorPosY(91.70004f, 4f * s).SetEase(Ease.InOutQuad));
           anim.Insert(7 * s, _effect_BreakRecord.DOAnchorPosY(83.70004f, 3f * s).SetEase(Ease.OutBounce));

           anim.Insert(0, _effect_BreakRecord.DOLocalRotate(new Vector3(0, 0, -10.06436f), 3f * s));
           anim.Insert(3f * s, _effect_BreakRecord.DOLocalRotate(new Vector3(0, 0, 3.316652f), 4f * s));
           anim.Insert(7 * s, _effect_BreakRecord.DOLocalRotate(Vector3.zero, 3f * s));

           anim.AppendCallback(() => _particle_BreakRecord.SetActive(true));

           // 音乐
           _AudioHandle._Instance._BreakRecord();
       });


    }

    public void _OnBestScoreChange(int score)
    {
        _txt_BestScore.text = score + "";
    }

    /// <summary>
    /// Counts the text up from 0 to the new score over one second. Mathf.Lerp clamps t/time to 1,
    /// so the last frame shows the exact score; halfway, a score of 120 shows 60.
    /// </summary>
    public void _OnCurScoreChange(int score)
    {
        _Main.Do(_RunScore(0, score, 1));
    }

    IEnumerator _RunScore(int from, int to, float time)
    {
        float t = 0;
        while (t < time)
        {
            yield return null;
            t += Time.deltaTime;
            _txt_CurScore.text = ((int)(Mathf.Lerp(from, to, t / time))) + "";
        }
    }

    /// <summary>
    /// The locked state shows only the countdown; the unlocked state shows the score text and the
    /// progress bar.
    /// </summary>
    internal void _OnCheckTaskLock(bool value)
    {
        _txt_TimeCount.gameObject.SetActive(value);
        _txt_TaskScore.gameObject.SetActive(!value);
        _img_Bar.gameObject.SetActive(!value);
    }

    // amount：进度
    // max：要完成的进度
    internal void _OnAddTaskScore(float amount, int max)
    {
        // The bar is 34 wide when empty and grows by 430.2 at full, so 0.5 gives 249.1. The label
        // rounds amount times max, so 0.5 of 100 shows 50/100. The 增加 clip is only started when
        // not already playing, so per-frame calls do not restart it, and reaching 1 fires the Full
        // trigger.
        _img_Bar.sizeDelta = new Vector2(34 + 430.2f * amount, 34);
        _txt_TaskScore.text = string.Format("{0}/{1}", Mathf.RoundToInt(amount * max), max);

        // 进度增加动画
        if (!_anim_OpenBox.GetCurrentAnimatorStateInfo(0).IsName("增加"))
        {
            _anim_OpenBox.Play("增加");
        }

        // 充满能量提示
        if (amount >= 1)
        {
            _anim_OpenBox.SetTrigger("Full");
        }
    }

    internal void _OnUnlockTask()
    {
        _OnCheckTaskLock(false);
    }

    /// <summary>
    /// Shows the locked countdown. _OnLockTimeCount2 below shows the time to the next refresh; both
    /// are formatted by Tools._GetHHMMSSTime.
    /// </summary>
    internal void _OnLockTimeCount(int time)
    {
        _txt_TimeCount.text = Tools._GetHHMMSSTime(time);
    }

    internal void _OnLockTimeCount2(int time)
    {
        _txt_TimeCount2.text = Tools._GetHHMMSSTime(time);
    }

    /// <summary>
    /// The text changes at once, and running tweens are killed. After 0.5, the panel is reset to
    /// its rest position and scaled in over 0.5. It then bobs without end: up to 54.2 in 0.6, down
    /// to 48.2 in 0.9 and back to 50.2 in 0.3, a 1.8-second loop.
    /// </summary>
    public void _OnGuideChange(string value)
    {
        _txt_Guide.text = value;
        _anim_txtGuide.Kill();
        _panel_Dialog.DOKill();
        _Main._Instance.WaitThenDo(0.5f, () =>
       {
           _panel_Dialog.anchoredPosition = new Vector2(-93, 50.2f);
           _panel_Dialog.DOScale(Vector3.one, 0.5f).OnComplete(() =>
            {
                _anim_txtGuide = DOTween.Sequence();
                _anim_txtGuide.Insert(0, _panel_Dialog.DOAnchorPosY(54.2f, 0.6f));
                _anim_txtGuide.Insert(0.6f, _panel_Dialog.DOAnchorPosY(48.2f, 0.9f));
                _anim_txtGuide.Insert(1.5f, _panel_Dialog.DOAnchorPosY(50.2f, 0.3f));
                _anim_txtGuide.SetLoops(-1);
            });
       });
    }

    /// <summary>
    /// Looping bob tween, kept so the next guide change can kill it.
    /// </summary>
    Sequence _anim_txtGuide;
}
#endregion
