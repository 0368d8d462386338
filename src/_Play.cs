/*
 * Play substate of _Game with two inner states, normal and immunity, that decide what a collision
 * does. Starting play resumes the map and subscribes to focus loss, which pauses the game;
 * stopping it releases touch, pauses the map and unsubscribes. Normal play turns food into score
 * and energy, dies on Fraise and switches to immunity on Recover; immunity only scores food and
 * extends itself on Recover, going back to normal through the callback the player is given.
 */
using UnityEngine;
using UnityEngine.UI;

public class _Play : _State {

    public _Play(_Game father) {
        _father = father;

        _CreateView();
        _CreateCtrl();

        _CreateSubState();
    }

    _Game _father;

    #region ------------------------View-----------------------
    _PlayView _view;
    void _CreateView() {
        _view = new _PlayView();
        _OnStart += _view._Show;
        _OnStop += _view._Hide;
    }
    #endregion

    #region ------------------------Ctrl-----------------------
    void _CreateCtrl() {
        _view._btn_Immunity.onClick.AddListener(_EnImmunity);
        // Touch events are bound once here and stay bound while play is stopped.
        _view._touchHandel._OnTouchDown += _father._player._OnTouchDown;
        _view._touchHandel._OnTouchUp += _father._player._OnTouchUp;
        _OnStart += _StartCtrl;
        _OnStop += _StopCtrl;
        // Tied to start and stop, so losing focus pauses the game only during play.
        _OnStart += () => { _Main._Instance._OnFocusOut += _OnFocusOut; };
        _OnStop += () => { _Main._Instance._OnFocusOut -= _OnFocusOut; };
    }
    void _StartCtrl() {
        _father._mapCtrl._Recover();
    }
    void _StopCtrl() {
        // Raises touch-up so the player receives a release even if a finger is still held down.
        _view._touchHandel._Stop();
        _father._mapCtrl._Pause();
    }
    void _OnFocusOut() {
        _father._PauseGame();
    }
    #endregion

    #region -------------subState----------------------------
    _Normal _normal;
    _Immunity _immunity;
    void _CreateSubState() {
        _CreateNormal();
        _CreateImmunity();
        // Registered on the game's start rather than play's, so only a new game resets to normal
        // and resuming from pause keeps the inner state chosen before.
        _father._OnStart += _InitSubState;
    }
    void _InitSubState() {
        _curState = _normal;
    }
    void _CreateNormal() {
        _normal = new _Normal(this);
    }
    void _CreateImmunity() {
        _immunity = new _Immunity(this);
    }
    public void _EnImmunity() {
        // A second activation while immune calls _AddImmunity instead of restarting the state.
        if (_curState != _immunity)
            _SwitchState(_immunity);
        else
            _immunity._AddImmunity();
    }
    void _ImmunityOver() {
        _SwitchState(_normal);
    }
    #endregion

    class _Normal : _State {
        _Play _father;
        public _Normal(_Play father) {
            _father = father;
            // Energy updates and level checks run only in the normal state.
            _OnStart += _father._father._player._StartUpdateEnergy;
            _OnStop += _father._father._player._StopUpdateEnergy;
            _OnStart += () => {
                _father._father._player._playerTrigger._OnCollide += _OnCollide;
                // Each inner state attaches its own collision handler on start and removes it on
                // stop, so only the active one reacts to hits.
                _father._father._player._playerTrigger._SetTrigger(true);
            };
            _OnStop += () => {
                _father._father._player._playerTrigger._OnCollide -= _OnCollide;
                _father._father._player._playerTrigger._SetTrigger(false);
            };
            _OnStart += _father._father._player._StartLevelCheck;
            _OnStop += _father._father._player._StopLevelCheck;
        }

        void _OnCollide(GameObject other) {
            // Names are matched by substring in this order, so a name like Food(Clone) counts as
            // food and one containing both Food and Fraise is treated as food.
            if (other.name.IndexOf("Food") >= 0) {
                _father._father._EatScore();
                _father._father._EatEnergy();
            } else if (other.name.IndexOf("Fraise") >= 0) {
                _father._father._PlayerDied();
            } else if (other.name.IndexOf("Recover") >= 0) {
                _father._EnImmunity();
                // The Recover object is deactivated here, while food objects are left active.
                other.SetActive(false);
            }
        }
    }
    class _Immunity : _State {
        _Play _father;
        public _Immunity(_Play father) {
            _father = father;
            _OnStart += _StartImmunity;
            _OnStop += _StopImmunity;
            _OnStart += () => {
                _father._father._player._playerTrigger._OnCollide += _OnCollide;
                _father._father._player._playerTrigger._SetTrigger(true);
            };
            _OnStop += () => {
                _father._father._player._playerTrigger._OnCollide -= _OnCollide;
                _father._father._player._playerTrigger._SetTrigger(false);
            };
        }

        void _OnCollide(GameObject other) {
            if (other.name.IndexOf("Food") >= 0) {
                _father._father._EatScore();
            } else if (other.name.IndexOf("Recover") >= 0) {
                _father._EnImmunity();
                other.SetActive(false);
            }
        }
        void _StartImmunity() {
            // _ImmunityOver is handed to the player as the callback that switches back to normal.
            _father._father._player._StartImmunity(_father._ImmunityOver);
        }
        void _StopImmunity() {
            _father._father._player._StopImmunity();
        }
        public void _AddImmunity() {
            _father._father._player._AddImmunity();
        }
    }
}
