// Stand-in for the ADSDK ad service: not rebuilt; each call prints the ad a player would see.
using System;

namespace Dranovex.ADSDK
{
    public static class ADSDK
    {
        public static event Action BannerOnLoaded;

        public static void InitYumi(string appId) { Console.WriteLine("[ADSDK] ad service started"); }
        public static void InterstitialShow() { Console.WriteLine("[ADSDK] interstitial ad"); }
        public static void BannerHide() { Console.WriteLine("[ADSDK] banner hidden"); }
    }
}
