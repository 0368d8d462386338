/*
 * Ranking-page state of _Normal: on _OnStart it sets prefOpenedRanking, which ends the first-visit
 * ranking hint in _Home._TxtGuide, and shows the ranking list. A default-page challenge invitation
 * is passed to the parent's _DefaultRanking_InviteChallenge.
 */
using Dranovex.CalvoRo;
using UnityEngine;

/// <summary>
/// 默认排名页
/// </summary>
public class _DefaultRanking : _State
{
    _Normal _father;

    public _DefaultRanking(_Normal father)
    {
        _father = father;
        _CreateView();
        _CreateCtrl();
    }

    /// <summary>
    /// 创建视图
    /// </summary>
    void _CreateView()
    {
        _OnStart += () =>
        {
            PlayerPrefs.SetInt("prefOpenedRanking", 1);
            CalvoRoHandle.ShowRankingList();
        };
    }

    /// <summary>
    /// 创建控制
    /// </summary>
    void _CreateCtrl()
    {
        CalvoRoHandle.onDefaultPageInvitedChallenge += _OnInvited;
    }

    private void _OnInvited(InviteChallengeInfo info)
    {
        _father._DefaultRanking_InviteChallenge();
    }
}
