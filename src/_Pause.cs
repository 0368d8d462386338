/*
 * Pause substate of the game: while active it sets the main pause flag, and its buttons resume
 * play, switch the operation mode or go home. Resume and go-home first play the view's hide
 * animation and call back into _Game only afterwards.
 */
using UnityEngine;

public class _Pause : _State {
    public _Pause(_Game father) {
        _father = father;

        _CreateView();
        _CreateCtrl();
    }

    //逻辑主体
    _Game _father;

    #region ----------------------View------------------------
    _PauseView _view;
    void _CreateView() {
        _view = new _PauseView();
        _OnStart += _view._Show;
        _OnStop += _view._Hide;
    }
    #endregion

    #region ---------------------Ctrl-------------------------
    void _CreateCtrl() {
        _view._btn_Recover.onClick.AddListener(_RecoverGame);
        _view._btn_SwitchModel.onClick.AddListener(_SwitchModel);
        _view._btn_GoHome.onClick.AddListener(_GoHome);

        _OnStart += () => {
            // Set on start and cleared on stop, so the pause flag follows this state's lifetime.
            _Main._Instance._IsPause = true;
        };
        _OnStop += () => {
            _Main._Instance._IsPause = false;
        };
    }
    void _GoHome() {
        _view._AnimHide(_father._Pause_GoHome);
    }
    void _SwitchModel() {
        _Main._Instance._SwitchOperationModel();
    }
    void _RecoverGame() {
        _view._AnimHide(_father._Pause_RecoverGame);

    }
    #endregion
}
