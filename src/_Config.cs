/*
 * A scene singleton that holds tuning values, art references and preference key names, plus
 * helpers that derive values from them. Store prices are fetched one product at a time.
 * _UpdatePrice queries the first product whose info is still null, and _SetPrice stores the reply
 * by sku and calls _UpdatePrice again, with a 5 s retry while anything is missing. _Immunity
 * precomputes a blink curve whose rate rises over the immunity period. _GetLevel and _GetScore
 * turn energy into a score stage and a stage into a per-ball score. Awake sets up the immunity
 * curve.
 */
using Dranovex.CalvoRo;
using System;
using UnityEngine;

public class _Config : MonoBehaviour
{
    #region Const
    public const string _AppraiseUrl = "https://play.google.com/store/apps/details?id=com.calvoro.Gluttony";
    #region 一些键
    public const string _prefHadRemoveAd = "prefHadRemoveAd";
    #endregion

    #region 广告
    public const string admob_banner_ad_unit_id = "YOUR_ADMOB_BANNER_AD_UNIT_ID";

    public const string admob_image_ad_unit_id = "YOUR_ADMOB_IMAGE_AD_UNIT_ID";

    public const string yumi_unit_id = "YOUR_YUMI_UNIT_ID";

    public const string vungleAndroid = "YOUR_VUNGLE_ANDROID_APP_ID";

    public const string vungleIOS = "YOUR_VUNGLE_IOS_APP_ID";
    #endregion

    #region 内购信息
    //去除广告
    public const string _iapRemoveADsID = "gluttony.removeads";
    //增加10次复活机会
    public const string _iapReviesID = "gluttony.revives";
    //增加复活一次机会
    public const string _iapRevieID = "gluttony.revive";
    //增加10个冲刺道具
    public const string _iapBoostsID = "gluttony.boosts";
    public static IAPProductInfo _iapReviesInfo;
    public static IAPProductInfo _iapRevieInfo;
    public static IAPProductInfo _iapBoostsInfo;
    #endregion

    public static string _prefBestScore = "prefBestScore";
    public static string _prefBreakRecord = "prefBreakRecord";

    public static string _prefUpdateMap = "prefUpdateMap";

    public const string _prefCurScore = "prefCurScore";

    public const string _prefNeedReset = "prefNeedReset";//是否需要重启
    public const string _prefCurOperationModel = "prefCurOperationModel";
    public const string _prefPropertyBoostNum = "prefPropertyBoostNum";
    public const string _prefPropertyBuyBackNum = "prefPropertyBuyBackNum";
    public const string _prefPropertyRoleNum = "prefPropertyRoleNum";
    public static string _prefSoundState = "prefSoundState";
    public const string _prefTaskLocked = "prefTaskLocked";
    public const string _prefTaskNextUpdateTime = "prefTaskNextUpdateTime";
    public const string _prefTaskScore = "prefTaskScore";
    public const string _prefTaskIndex = "prefTaskIndex";

    public const string _prefRoleUnlock = "prefRoleUnlock";
    public const string _prefRoleNowIndex = "prefRoleNowIndex";
    public const string _prefPassedGuide = "prefPassedGuide";

    public const string _prefOpenedRanking = "prefOpenedRanking";

    public static string _GetLuobokey()
    {
        // Channel 000001 gets its own key, and every other channel shares one.
        if(CalvoRo.GetChannelID().Equals("000001"))
        {
            return "YOUR_LUOBO_KEY_CHANNEL_000001";
        }
        else
        {
            return "YOUR_LUOBO_KEY";
        }
    }

    public static void _UpdatePrice()
    {
        // Each call starts at most one query, in a fixed order: boosts, then the revive pack, then
        // the single revive.
        if(_iapBoostsInfo == null)
        {
            CalvoRoHandle.QueryPrice(_iapBoostsID, _SetPrice);
        }
        else if(_iapReviesInfo == null)
        {
            CalvoRoHandle.QueryPrice(_iapReviesID, _SetPrice);
        }
        else if(_iapRevieInfo == null)
        {
            CalvoRoHandle.QueryPrice(_iapRevieID, _SetPrice);
        }
        // While any price is still null, another attempt is scheduled after 5 s, so a query that
        // gets no answer is asked again.
        if(_iapBoostsInfo == null || _iapReviesInfo == null || _iapRevieInfo == null)
        {
            _Main._Instance.WaitThenDo(5f, _UpdatePrice);
        }
    }

    public static void _SetPrice(IAPProductInfo info)
    {
        // Matches on sku. An unknown sku stores nothing but still moves on to the next query.
        if(info.sku == _iapBoostsID)
        {
            _iapBoostsInfo = info;
        }
        else if (info.sku == _iapReviesID)
        {
            _iapReviesInfo = info;
        }
        else if (info.sku == _iapRevieID)
        {
            _iapRevieInfo = info;
        }
        _UpdatePrice();
    }

    public const string _FraiseName = "Fraise";
    public const string _FoodName = "Food";
    public const string _RecoverName = "Recover";
    #endregion
    #region Serializable
    [Serializable]
    public class _GuidePhase
    {
        public string key;
        public float 间隔时间;
        public float 停留时间;
    }
    [Serializable]
    public class _Immunity
    {
        public float _还原后能量 = 7;
        public float _还原耗时 = 0.3f;
        [HideInInspector]
        public float _总免疫时间;
        [SerializeField]
        private float _免疫时间 = 4;
        [SerializeField]
        private float _最低频率 = 1.25f;
        [SerializeField]
        private float _最高频率 = 1.66666666f;
        [SerializeField]
        private float _最低透明度 = 0.4f;
        //符合表达式  AlphaValue = A * Cos(2πf0.x + φ0) + C 的常量
        private float a;
        private float b;
        private float A;
        private float C;
        private float _2PI;//2倍的Mathf.PI

        public void _Init()
        {
            b = _最低频率;
            // The phase in cycles is a·x² + b·x, so the blink rate starts at 最低频率 and speeds up.
            // With the defaults, a = (1.6667 − 1.25) / 4 ≈ 0.104.
            a = (_最高频率 - b) / _免疫时间;
            // C is the midpoint and A the half-range between 最低透明度 and 1. With 0.4 they come to
            // 0.7 and 0.3.
            C = (1 + _最低透明度) / 2;
            A = (1 - _最低透明度) / 2;
            _2PI = 2 * Mathf.PI;
            // The immunity time is rounded up to where its last whole blink finishes, at alpha 1.
            _总免疫时间 = _免疫时间;
            // _GetLastX reads _总免疫时间, so it has to be set to _免疫时间 on the line above before it is
            // replaced.
            _总免疫时间 = _GetLastX();
        }

        public float _GetAlpha(float x)
        {
            // At x = 0 the alpha is A + C = 1. At each half cycle it falls to C − A, which equals
            // 最低透明度.
            return A * Mathf.Cos(_2PI * (a * x + b) * x) + C;
        }
        /// <summary>
        /// Returns the time in the first blink with the same phase as x1, by solving a*x² + b*x =
        /// the fractional part of the phase at x1 for x, so the alpha carries on unchanged.
        /// </summary>
        public float _GetFirstX(float x1)
        {
            // Example with the defaults: x1 = 2 has phase 2.9167, its whole part 2 is removed, and
            // solving for the remaining 0.9167 gives x0 ≈ 0.693. At a whole phase, x0 is 0.
            float delta = (int)(a * x1 * x1 + b * x1);
            float x0 = ((-b) + Mathf.Sqrt(b * b + 4 * a * (a * x1 * x1 + b * x1 - delta))) / (2 * a);
            return x0;
        }
        public float _GetLastX()
        {
            // Takes the whole cycle count at _总免疫时间 plus one, so even an exact whole count moves
            // on to the next one. With the defaults, 4 s is 6.67 cycles, which rounds up to 7 and
            // solves to about 4.16 s.
            int delta = (int)(a * _总免疫时间 * _总免疫时间 + b * _总免疫时间) + 1;
            float xn = ((-b) + Mathf.Sqrt(b * b + 4 * a * delta)) / (2 * a);
            return xn;
        }
    }
    [Serializable]
    public class _ColorPhase
    {
        public Color _背景顶部;
        public Color _背景底部;
        public Color _Logo左边;
        public Color _Logo右边;
        public Color _color3;
        public Color _color4;
        public Color _障碍;
        public Color[] _六边块;
    }
    [Serializable]
    public class _ScorePhase
    {
        public float _升级能量;
        public float _降级能量;
        public float _系数;
    }
    #endregion



    #region Field

    public _GuidePhase[] _新手引导;
    public float _引导结束时间;
    public int _引导时初始能量;
    public int _普通文字引导个数;

    [HideInInspector]
    public float _跟手系数 = 0.2f;
    public float _放大系数 = 1f;
    public int _低端与手指的像素 = 50;

    public int _最大能量个数 = 20;
    public int _初始能量个数 = 10;

    public float _最大半径 = 1.92f;
    public float _衰减速率 = 2;
    public float _扩增速率 = 5;

    public float _地图移动速度 = 1f;
    public int _每个球的能量 = 2;
    public int _球的基础分数 = 5;
    [Range(0, 1)]
    public float _跳关系数 = 0.8f;
    public int _奖励道具的个数 = 3;
    #endregion

    #region Instance
    private static _Config _instance;
    /// <summary>
    /// Found on first use by the GameObject name "_Config", then cached.
    /// </summary>
    public static _Config _Instance
    {
        get
        {
            if (_instance == null)
                _instance = GameObject.Find("_Config").GetComponent<_Config>();

            return _instance;
        }
    }
    #endregion
    #region Resources
    public Sprite[] _数字贴图;
    public Sprite[] _操作模式贴图;
    public Sprite[] _音效开关贴图;
    public Sprite[] _道具图标;
    public Sprite _平台币图标;
    public Sprite _角色券图标;
    public Texture _开始按钮;
    public Texture _返回按钮;
    public Material _角色材质球;
    public Material _背景材质球;
    public Material _Logo材质球;
    public Material _文字材质球;
    public Material _障碍材质球;
    public Material _Color4;
    public Material _Color5;
    #endregion

    #region ColorLogic
    public _ColorPhase[] _配色方案;
    public float _配色固定时间;
    public float _配色变换时间;

    public _ScorePhase[] _分数阶段;
    public _Immunity _免疫状态;
    #endregion

    #region 任务

    public int[] _任务阶段;
    #endregion

    #region GreedyMode
    [Range(0, 1)]
    public float _加分速度;
    #endregion

    #region 商店
    public int _买活消耗平台币;
    public int _扭蛋机消耗平台币;
    #endregion
    #region Custom Methods
    /// <summary>
    /// Moves at most one stage per call. Energy above the current stage's 升级能量 goes up one and
    /// energy below 降级能量 goes down one. A step past the last stage is held at the last: with 3
    /// stages, 3 becomes 2. Without stages the result is 0.
    /// </summary>
    public int _GetLevel(int nowLevel, float energy)
    {
        if (_分数阶段 == null)
        {
            return 0;
        }
        if (energy > _分数阶段[nowLevel]._升级能量)
        {
            nowLevel++;
        }
        else if (energy < _分数阶段[nowLevel]._降级能量)
        {
            nowLevel--;
        }
        if (nowLevel == _分数阶段.Length)
        {
            nowLevel--;
        }
        return nowLevel;
    }
    public int _GetScore(int level)
    {
        // A level past the last stage scores 0.
        if (level >= _分数阶段.Length)
        {
            return 0;
        }
        // The scaled score is truncated, so 2.7 with 5 as the base score gives 13.
        return (int)(_分数阶段[level]._系数 * _球的基础分数);
    }


    private void Awake()
    {
        // Builds the blink constants and _总免疫时间 when the object wakes.
        _免疫状态._Init();
    }
    #endregion
}
