/*
 * Top-level game state that creates the score model, player and map controller, wires them to its
 * view, and owns the boost, play, pause and buy-back substates. The constructor only builds
 * objects and registers handlers on _OnStart and _OnStop; each session then begins with _In, which
 * enters the state, starts the guide for players who have not passed it, and attaches score
 * reporting that detaches itself on stop. Children call back through the internal _Boost_, _Pause_
 * and _BuyBack_ methods to switch substates, and a death leads to buy-back, which either resumes
 * play or ends the game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using Dranovex.CalvoRo;

public class _Game : _State {
    public _ViewModel<int> _score;
    public _Player _player;
    public _MapController _mapCtrl;
    public int _bestScore;

    public _Game() {
        // Must run before _CreatSubState because the substates' constructors use _player and the
        // wiring made here.
        _CreateMVC();

        _CreatSubState();
    }

    #region ----------------------Model-----------------------
    void _CreateMVC() {
        // The view and controller steps use _score, _player and _mapCtrl, so the model has to be
        // created first.
        _CreateModel();
        _CreateView();
        _CreateCtrl();
    }
    void _CreateModel() {
        _score = new _ViewModel<int>();

        _player = new _Player(this);
        _mapCtrl = new _MapController(this);

        _OnStart += _InitModel;
        // The preference is checked once here to decide whether to register, and again at each
        // start, so after the guide routine stores 1 later sessions no longer add the difference
        // between the two configured energy amounts.
        if (PlayerPrefs.GetInt("prefPassedGuide") < 1) {
            _OnStart += () => {
                if (PlayerPrefs.GetInt("prefPassedGuide") < 1) {
                    _AddEnergy(_Config._Instance._引导时初始能量 - _Config._Instance._初始能量个数);
                }
            };
        }
    }
    void _InitModel() {
        _score._Value = 0;
        // PlayerPrefs.GetInt returns 0 when the key was never written, so a first game starts with
        // a best score of 0.
        _bestScore = PlayerPrefs.GetInt(_Config._prefBestScore);
        _mapCtrl._Init();
    }
    #endregion

    #region ---------------View------------------------
    _GameView _view;
    void _CreateView() {
        _view = new _GameView();
        _OnStart += () => { _AudioHandle._Instance._PlayBGM(false); };
        _OnStop += () => { _AudioHandle._Instance._StopBGM(false); };
        _OnStart += _view._Show;
        _OnStop += _view._Hide;
    }

    public void _In(int type = 0) {
        base.Enter();
        // The pause button is hidden only for type 1 and shown for any other value.
        _view._btn_Pause.gameObject.SetActive(type != 1);

        if (PlayerPrefs.GetInt("prefPassedGuide") < 1) {
            _guideRoutine = _GuideRoutine();
            _Main.Do(_guideRoutine);
            _OnStop += _OnGuideStop;
        }

        //埋点，入场
        CalvoRoHandle.TriggerBattleStart();

        // Reset and attached per session; _OnMissionFinish removes both handlers on stop, so they
        // are gone before the next _In.
        _Mission_LastScore = 0;
        _score._OnChange += _OnMissionValue;
        _OnStop += _OnMissionFinish;
    }
    /// <summary>
    /// Stops the guide routine and removes itself, so it is attached for one session only.
    /// </summary>
    void _OnGuideStop() {
        _Main.Stop(_guideRoutine);
        _OnStop -= _OnGuideStop;
    }
    int _Mission_LastScore;
    void _OnMissionValue(int value) {
        // Notifications with an unchanged value are skipped; the second argument is the gain since
        // the last report, e.g. 40 to 55 reports 55 and 15.
        if (_Mission_LastScore != value) {
            //埋点
            CalvoRoHandle.TriggerScoreChange(value, value - _Mission_LastScore);
            _Mission_LastScore = value;
        }
    }
    void _OnMissionFinish() {
        _score._OnChange -= _OnMissionValue;
        _OnStop -= _OnMissionFinish;
    }
    #endregion

    #region --------------Ctrl----------------------
    void _CreateCtrl() {

        _OnStop += _mapCtrl._Stop;

        _player._OnLevelDown += _view._OnLevelChangeDown;
        _player._OnLevelUp += _view._OnLevelChangeUp;

        _score._OnChange += _view._ScoreChange;

        _view._btn_Pause.onClick.AddListener(_PauseGame);
    }
    void _AddScore(int num) {
        _score._Value += num;
    }
    void _GameOver() {
        PlayerPrefs.SetInt("prefCurScore", _score._Value);
        // The record flag is 1 only when the score strictly beats the stored best; a tie stores 0
        // and keeps the old best.
        if (PlayerPrefs.GetInt(_Config._prefBestScore) < _score._Value) {
            PlayerPrefs.SetInt(_Config._prefBreakRecord, 1);
            PlayerPrefs.SetInt(_Config._prefBestScore, _score._Value);
        } else {
            PlayerPrefs.SetInt(_Config._prefBreakRecord, 0);
        }
        _Main._Instance._Game_GameOver();
    }
    public void _PlayerDied() {
        _Main.Stop(_guideRoutine);

        _AudioHandle._Instance._Die();
        // Play is exited and _curState cleared before the death routine, and buy-back is switched
        // to in the callback passed to WaitThenDo with _player._Died().
        _play.Exit();
        _curState = null;
        _Main._Instance.WaitThenDo(_player._Died(),() => {
            _SwitchState(_buyBack);
        });
    }
    void _PlayerBuyBack() {
              
        _SwitchState(_play);
        // Immunity is enabled after play has been switched to, so it goes to the play state's
        // current inner state.
        _play._EnImmunity();
        _player._BuyBack();
    }
    void _StartGame() {
        _SwitchState(_play);
    }
    void _BoostStart() {

        // _StartGame below begins play at once; this callback sets the target text after 1.16 s,
        // enlarges the score text over 0.262 s, then sets the score, shrinks the text back over
        // 0.2 s, and hides the background text 0.6 s later.
        _Main._Instance.WaitThenDo(1.16f, () => {
            // Example: best 200 with _跳关系数 0.55 gives 110; the int cast drops any fraction.
            int show = (int)(PlayerPrefs.GetInt(_Config._prefBestScore) * _Config._Instance._跳关系数);
            _view._txt_ScoreBG.text = show.ToString();

            _AudioHandle._Instance._BreakRecord();

            _view._txt_Score.transform.DOScale(Vector3.one * 1.5f, 0.262f).OnComplete(() => {
                // Setting _Value raises _OnChange, so the view and score reporting see the jump as
                // one gain.
                _score._Value = show;

                _view._txt_Score.transform.DOScale(Vector3.one, 0.2f);

                _Main._Instance.WaitThenDo(0.6f, () => {
                    _view._txt_ScoreBG.color = new Color(1, 1, 1, 0);
                });
            });
        });
        _StartGame();
    }
    IEnumerator _RunScore(float from, float to) {
        yield return new WaitForSeconds(1.2f);
    }
         
    void _GoHome() {
        _Main._Instance._Game_GoHome();
    }
    
    void _AddEnergy(int num) {
        _player._AddEnergy(num);
    }
    public void _EatEnergy() {
        _AddEnergy(_Config._Instance._每个球的能量);
    }
    public void _EatScore() {
        _player._Eat();
        // Points per food come from the config for the player's current level.
        _AddScore(_Config._Instance._GetScore(_player._level));
    }
    #endregion

    #region -------------subState----------------------------
    _Boost _boost;
    _Play _play;
    _Pause _pause;
    _BuyBack _buyBack;
    IEnumerator _guideRoutine;

    void _CreatSubState() {
        _CreateBoost();
        _CreatePlay();
        _CreatePause();
        _CreateBuyBack();
        _OnStart += _InitSubState;
    }
    void _InitSubState() {
        // Every game start puts the boost state back as the current substate.
        _curState = _boost;
    }

    void _CreateBoost() {
        _boost = new _Boost(this);
    }
    internal void _Boost_NormalStart() {
        _StartGame();
    }
    internal void _Boost_BoostStart() {
        _BoostStart();
    }

    void _CreatePlay() {
        _play = new _Play(this);
    }

    internal void _PauseGame() {
        _SwitchState(_pause);
    }

    void _CreatePause() {
        _pause = new _Pause(this);
    }
    internal void _Pause_RecoverGame() {
        _SwitchState(_play);
    }
    internal void _Pause_GoHome() {
        _GoHome();
    }

    void _CreateBuyBack() {
        _buyBack = new _BuyBack(this);
    }
    internal void _BuyBack_GameOver() {
        _GameOver();
    }
    internal void _BuyBack_Buy() {
        _PlayerBuyBack();
    }
    internal void _BuyBack_Guide() {
        _PlayerBuyBack();
        // The same enumerator is passed again, so the guide continues from its last step rather
        // than restarting.
        _Main.Do(_guideRoutine);
    }

    IEnumerator _GuideRoutine() {
        // Each step waits its interval of unpaused time and then shows its tip; the passed flag is
        // written only after the final wait, so leaving earlier means the guide runs again next
        // session.
        for (int i = 0; i < _Config._Instance._新手引导.Length; i++) {
            yield return _Main._Instance.WaitUnPauseTime(_Config._Instance._新手引导[i].间隔时间);
            _Tip._Instance._textTip._SetText(_LanguageHandle._GetSprite(_Config._Instance._新手引导[i].key), _Config._Instance._新手引导[i].停留时间);
        }
        yield return _Main._Instance.WaitUnPauseTime(_Config._Instance._引导结束时间);
        PlayerPrefs.SetInt("prefPassedGuide", 1);
    }
    #endregion
}
