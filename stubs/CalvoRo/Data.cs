// Stand-in for the CalvoRo platform SDK's data classes, its loading overlay, its channel settings and its canvas
// renderer (Dranovex.Tools): only the fields and calls the game uses.
using System;
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;

namespace Dranovex.CalvoRo
{
    public class MyUserBriefInfo
    {
        public bool hasRankReward;
        public bool hasChallengeMSG;

        public static MyUserBriefInfo JsonToObject(string json) { return JsonConvert.DeserializeObject<MyUserBriefInfo>(json); }
    }

    public class RankUserInfo
    {
        public int rank;
        public int uid;
        public string name;
        public int score;
    }

    public class IAPProductInfo
    {
        public string sku;
        public string name;
        public string priceStr;
        public double price;
    }

    public class IAPSuccessInfo
    {
        public string sku;
        public string service;
        public string item;
        public double value;
    }

    public class Error
    {
        public int code;
    }

    public class InviteChallengeInfo { }
    public class AcceptChallengeInfo { }

    public class CALoadingScript
    {
        static CALoadingScript _instance;
        public static CALoadingScript Instance { get { return _instance ?? (_instance = new CALoadingScript()); } }

        public void ShowLoading(bool show) { Console.WriteLine("[CalvoRo] loading overlay " + (show ? "shown" : "hidden")); }
    }

    /// <summary>The build's channel: GAME_CHANNEL_ID and GAME_CHANNEL_NAME, else "000001" and "default".</summary>
    public static class CalvoRo
    {
        public static string GetChannelID() { return Environment.GetEnvironmentVariable("GAME_CHANNEL_ID") ?? "000001"; }
        public static string GetChannelNAME() { return Environment.GetEnvironmentVariable("GAME_CHANNEL_NAME") ?? "default"; }
    }
}

namespace Dranovex
{
    public static class Tools
    {
        /// <summary>The renderer: after a frame, a blank texture of the canvas's size.</summary>
        public static IEnumerator CanvasToTexture(Canvas canvas, Action<Texture2D> onFinish)
        {
            yield return null;
            var size = (canvas.transform as RectTransform).sizeDelta;
            onFinish(new Texture2D((int)size.x, (int)size.y));
        }
    }
}
