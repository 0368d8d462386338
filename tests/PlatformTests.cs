/*
 * Raises platform events through CalvoRoHandle.Raise and checks what the game prints or shows,
 * with Game.Printed capturing log output. Covers push tags opening pages, coin changes, accepting
 * a challenge, writing a share image, ad timing from online config and store price queries with
 * retries. Platform setup is passed to Game.Start as an action, so it is in place when the game
 * starts.
 */
using System.IO;
using Dranovex.CalvoRo;
using Obberel;
using UnityEngine;
using Xunit;

// Platform events, sharing the score, ads, store prices.
public class PlatformTests
{
    [Fact]
    public void PushOpensThePageItNamesAndCoinsFollowThePlatform()
    {
        Game.Start(platform: () => CalvoRoHandle.SetRankingOpened(true));
        Assert.Contains("show ranking list", Game.Printed(() => CalvoRoHandle.Raise("onPushOpen", "top", "")));
        Assert.Contains("show challenge list", Game.Printed(() => CalvoRoHandle.Raise("onPushOpen", "challenge", "")));
        // An unknown push tag opens nothing and leaves the home screen up.
        Assert.DoesNotContain("show", Game.Printed(() => CalvoRoHandle.Raise("onPushOpen", "tag", "")));
        Assert.True(Game.Shown("UI/Home/UI2/_btn_StartGame"));

        CalvoRoHandle.Raise("onCACoinChange", 35);
        Assert.Equal("35", Game.Text("UI/Normal/_txt_Num"));
        Assert.Contains("show user center", Game.Printed(() => Game.Click("UI/Normal/_btn_ShowCA")));

        CalvoRoHandle.Raise("onDefaultPageAcceptChallenge", new AcceptChallengeInfo());
        Game.Wait(0.5f);
        // Accepting a challenge starts a game at once without the pause button, and pushes then
        // open no page.
        Assert.True(Game.Current._isRunning);
        Assert.False(Game.Shown("UI/Game/UI1/_btn_Pause"));
        Assert.DoesNotContain("show", Game.Printed(() => CalvoRoHandle.Raise("onPushOpen", "top", "")));
    }

    [Fact]
    public void ShareScoreRendersTheCardToSharePng()
    {
        Game.StartWith(("prefPassedGuide", 1));
        Game.Round(1);
        Game.Click("UI/Home/UI1/END/_btn_Share");
        Game.Wait(0.5f);
        Assert.Equal("5", Game.Text("TipUI/Tip/ShareTip/_panel_score/_txt_score"));
        Assert.Equal("角色1", Game.Find("TipUI/Tip/ShareTip/_panel_score/Panel/Table").GetComponent<UnityEngine.UI.Image>().sprite.name);
        string file = Path.Combine(Application.persistentDataPath, "share.png");
        string printed = Game.Printed(() =>
        {
            Game.Click("TipUI/Tip/ShareTip/_btn_Share");
            Game.Wait(0.1f);
        });
        Assert.Contains("share picture " + Application.persistentDataPath + "/share.png", printed);
        // The file must begin with the PNG signature bytes 137, 80, 78, 71.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(file)[..4]);
        Assert.False(Game.Shown("TipUI/Tip/ShareTip"));

        // Art with a group node (no sprite) holding a face: the pooled images come back in the
        // other order, and the face's image is drawn on every share.
        var body = new GameObject("Body").transform;
        body.SetParent(_Main._Instance._roleCtrl._roles[0]._anim.transform, false);
        new GameObject("Face").AddComponent<SpriteRenderer>().transform.SetParent(body, false);
        var table = Game.Find("TipUI/Tip/ShareTip/_panel_score/Panel/Table").transform;
        for (int i = 0; i < 2; i++)
        {
            Game.Click("UI/Home/UI1/END/_btn_Share");
            Game.Wait(0.5f);
            Assert.False(table.GetChild(0).GetComponent<UnityEngine.UI.Image>().enabled);
            Assert.True(table.GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Image>().enabled);
            Game.Click("TipUI/Tip/ShareTip/_btn_Share");
            Game.Wait(0.1f);
        }
    }

    static bool Ad(string printed) { return printed.Contains("interstitial ad") || printed.Contains("show ad"); }

    [Fact]
    public void AdsFollowTheIntervalTheRollAndTheRemovedFlag()
    {
        Game.StartWith(("prefPassedGuide", 1));
        Assert.False(Ad(Game.Printed(() => Game.Round(0))));
        // With default settings the first round shows no ad and the second one does.
        Assert.True(Ad(Game.Printed(() => Game.Round(0))));

        Game.Start(platform: () =>
        {
            AppLogger.SetOnlineConfig("AD_Interval", "1");
            AppLogger.SetOnlineConfig("OutAD_Probability", "1");
        });
        PlayerPrefs.SetInt("prefPassedGuide", 1);
        // With AD_Interval and OutAD_Probability both at 1, every round shows an interstitial
        // until prefHadRemoveAd is set.
        Assert.Contains("[ADSDK] interstitial ad", Game.Printed(() => Game.Round(0)));
        PlayerPrefs.SetInt("prefHadRemoveAd", 1);
        Assert.False(Ad(Game.Printed(() => Game.Round(0))));

        // With OutAD_Probability at 0, the restart does not print the ad service start, and rounds
        // go to the CalvoRo ad instead.
        Assert.DoesNotContain("ad service started", Game.Printed(() => Game.Start(keepSave: true, platform: () =>
        {
            AppLogger.SetOnlineConfig("AD_Interval", "1");
            AppLogger.SetOnlineConfig("OutAD_Probability", "0");
        })));
        Assert.Contains("[CalvoRo] show ad", Game.Printed(() => Game.Round(0)));
    }

    [Fact]
    public void PricesAreAskedOneAtATimeAndRetriedEveryFiveSeconds()
    {
        Game.Start(platform: () => CalvoRoHandle.SetPrice(_Config._iapReviesID, "$4.99", 4.99));
        Game.Wait(6);
        // Only _iapReviesID has a price at start, yet its info is still null after six seconds.
        // Queries go one at a time, and an item without a price keeps being retried.
        Assert.Null(_Config._iapReviesInfo);
        CalvoRoHandle.SetPrice(_Config._iapBoostsID, "$0.99", 0.99);
        CalvoRoHandle.SetPrice(_Config._iapRevieID, "$0.49", 0.49);
        Assert.Null(_Config._iapBoostsInfo);
        // Once the other two prices exist, one five-second retry fills all three.
        Game.Wait(5);
        Assert.Equal("$0.99", _Config._iapBoostsInfo.priceStr);
        Assert.Equal("$4.99", _Config._iapReviesInfo.priceStr);
        Assert.Equal("$0.49", _Config._iapRevieInfo.priceStr);
    }
}
