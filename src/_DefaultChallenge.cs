/*
 * Builds a screen state that shows the challenge list when the state starts, and hands any
 * challenge accepted on the default page to the owning _Normal object.
 */
using UnityEngine;

public class _DefaultChallenge : _State {
    _Normal _father;
    public _DefaultChallenge(_Normal father) {
        _father = father;

        _CreateView();
        _CreateCtrl();
    }

    void _CreateView() {
        _OnStart += Dranovex.CalvoRo.CalvoRoHandle.ShowChallengeList;
    }

    void _CreateCtrl() {
        Dranovex.CalvoRo.CalvoRoHandle.onDefaultPageAcceptChallenge += _OnAccept;
    }

    void _OnAccept(Dranovex.CalvoRo.AcceptChallengeInfo info) {
        _father._DefaultChallenge_AcceptChallenge();
    }
}
