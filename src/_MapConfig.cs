/*
 * Chooses the path of the next map from phases ordered by score. _GetMapPath moves forward through
 * _普通阶段 while the current phase is full or the next phase's 分数下限 is below the score. It hands out
 * the phase's award map once if the phase has one, and otherwise draws a weighted random map from
 * the phase. _MapUnitArray._GetMap does the draw and skips units marked as created. _Init clears
 * every counter and flag and must run before maps are requested.
 */
using System;
using UnityEngine;

[Serializable]
public class _MapPhase
{
    //在这个点数改变时刷新一次权重，并看密度判断是否生成地图
    public int _分数下限;
    //是否生成奖励地图
    public bool _是否生成奖励地图;
    [HideInInspector]
    public bool _hasCreateAward;
    //这个分段总共生成的地图的数量
    public int _最多生成地图数;
    //主要生成的地图的数量
    private int _createCount;
    [HideInInspector]
    public bool _hasFilled
    {
        get { return _createCount >= _最多生成地图数; }
    }
    //这个分段的地图
    public _MapUnit[] _地图;

    public void _Init()
    {
        _hasCreateAward = false;
        _createCount = 0;
        for (int i = 0; i < _地图.Length; i++)
        {
            _地图[i]._Init();
        }
    }

    internal string _GetMap(bool needDeweight)
    {
        // Counts each map handed out here, and _hasFilled compares that count with 最多生成地图数.
        _createCount++;
        return _MapUnitArray._GetMap(_地图, needDeweight);
    }
}
[Serializable]
public class _MapUnit
{
    public string _path;
    [HideInInspector]
    public bool _hasBeenCreated;
    public int _权重 = 1;
    public void _Init()
    {
        _hasBeenCreated = false;
    }
}
public class _MapConfig : Singleton<_MapConfig>
{
    public _MapPhase[] _普通阶段;
    public _MapUnit[] _奖励地图;

    private int _index;
    public void _Init()
    {
        _index = 0;
        for (int i = 0; i < _普通阶段.Length; i++)
        {
            _普通阶段[i]._Init();
        }
        for (int i = 0; i < _奖励地图.Length; i++)
        {
            _奖励地图[i]._Init();
        }
        // Before the guide is passed (pref 0) the first phase allows one map. After it is passed
        // (pref 1) it allows 0, so that phase is full at once and gets skipped.
        _普通阶段[0]._最多生成地图数 = 1 - PlayerPrefs.GetInt(_Config._prefPassedGuide);
    }
    public string _GetMapPath(int score)
    {
        // _index only moves forward. It goes back to 0 only in _Init.
        while (_普通阶段.Length > _index + 1 && (_普通阶段[_index]._hasFilled || _普通阶段[_index + 1]._分数下限 < score))
        {
            _index++;
        }
        if (_普通阶段[_index]._是否生成奖励地图 && !_普通阶段[_index]._hasCreateAward)
        {
            _普通阶段[_index]._hasCreateAward = true;
            return _GetAwardMap();
        }
        // Maps drawn from the last phase are not marked as created, so that phase can repeat maps
        // without running out.
        return _普通阶段[_index]._GetMap(_普通阶段.Length > _index + 1);
    }
    private string _GetAwardMap()
    {
        return _MapUnitArray._GetMap(_奖励地图);
    }
}
public static class _MapUnitArray
{
    //随机权重
    public static string _GetMap(this _MapUnit[] units, bool needDeweight = true)
    {
        int allWeight = 0;
        for (int i = 0; i < units.Length; i++)
        {
            if (units[i]._hasBeenCreated)
            {
                continue;
            }
            allWeight += units[i]._权重;
        }
        // The integer Random.Range leaves out the maximum. With free weights 1 and 3, a roll of 0
        // picks the first unit and rolls 1 to 3 pick the second.
        int random = UnityEngine.Random.Range(0, allWeight);
        for (int i = 0; i < units.Length; i++)
        {
            if (units[i]._hasBeenCreated)
            {
                continue;
            }
            if (random < units[i]._权重)
            {
                units[i]._hasBeenCreated = needDeweight;
                return units[i]._path;
            }
            else
            {
                random -= units[i]._权重;
            }
        }
        // Reached when every unit is marked as created. Then allWeight is 0, nothing is picked,
        // and the first path is returned.
        Debug.LogWarning("没选到地图");
        return units[0]._path;
    }
}
