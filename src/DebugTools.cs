/*
 * Shows a frame-rate counter in the attached Text and applies the vsync and frame-cap settings at
 * startup. Awake copies the inspector values into QualitySettings and Application.targetFrameRate.
 * Start then runs an endless per-frame coroutine that counts frames, recomputes the rate about
 * once a second and colors the text by that rate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class DebugTools : MonoBehaviour
{
    public VSyncCountSetting VSyncCount;

    public bool MaxNoLimit; //大于60hz，默认不限制。

    public int MaxFPSValue = 60; //手机的最大刷新率，默认每秒60帧
    public bool Show = true;

    long mFrameCount;
    long mLastFrameTime;
    long mLastFps;
    Text _txt;

    void Awake()
    {
        // The enum order DontSync, EveryVBlank, EverSecondVBlank gives 0, 1 and 2, the counts
        // Unity's vSyncCount takes.
        QualitySettings.vSyncCount = (int) VSyncCount;
        // -1 lets Unity use the platform default rate instead of a cap.
        Application.targetFrameRate = MaxNoLimit ? -1 : MaxFPSValue;

        _txt = GetComponent<Text>();
    }

    IEnumerator Start()
    {
        while (true)
        {
            yield return null;
            UpdateFPS();
        }
    }

    void UpdateFPS()
    {
        if (Show)
        {
            mFrameCount++;
            long dtTime = TickToMilliSec(DateTime.Now.Ticks);

            // The first counted frame only sets the baseline, so the first reading covers the
            // following second.
            if (mLastFrameTime == 0)
            {
                mLastFrameTime = TickToMilliSec(DateTime.Now.Ticks);
            }

            if (dtTime - mLastFrameTime >= 1000)
            {
                // Example: 61 frames over 1016 ms gives 61 / 1.016 ≈ 60.04, which is truncated to
                // 60.
                long fps = (long) ((mFrameCount * 1f / ((dtTime - mLastFrameTime) / 1000f)));
                mLastFps = fps;
                mFrameCount = 0;
                mLastFrameTime = dtTime;
            }

            _txt.text = "FPS:" + mLastFps.ToString("f2");
            if (mLastFps > 50)
            {
                _txt.color = Color.green;
            }
            else if (mLastFps > 40)
            {
                _txt.color = Color.yellow;
            }
            else
            {
                _txt.color = Color.red;
            }
        }
    }

    public static long TickToMilliSec(long tick)
    {
        // DateTime ticks are 100 ns, so 10,000 ticks make one millisecond.
        return tick / 10000;
    }
}
