using UnityEngine;

/// <summary>
/// Cast directly to QualitySettings.vSyncCount, so the values 0, 1 and 2 must stay in this order.
/// </summary>
public enum VSyncCountSetting
{
    DontSync,
    EveryVBlank,
    EverSecondVBlank
}
