/*
 * Plays rounds through the harness. Game.Play starts a round with the given saved ints, Die runs
 * into an obstacle and waits for the death dialog, and the tests then pick dialog buttons and
 * check PlayerPrefs, the wallet, home screen texts and printed reports. The revive tests cover a
 * stored revive ball, a coin revive followed by a store offer on the next death, and a shortage of
 * coins that ends the game. Pause, loss of focus, the first-game guide and score reports use the
 * same flow.
 */
using Dranovex.CalvoRo;
using UnityEngine;
using Xunit;

// Death and revive, home after a game, pause, the guide, the reports.
public class RoundTests
{
    const string Use = "TipUI/Tip/UsePropertyDialog/";
    const string BuyBack = "TipUI/Tip/BuyBackDialog/";
    const string End = "UI/Home/UI1/END/";

    /// <summary>
    /// Hitting a Fraise kills the player; the 1.2 s wait lets the death dialog appear.
    /// </summary>
    static void Die()
    {
        Game.Hit("Fraise");
        Game.Wait(1.2f);
    }

    [Fact]
    public void StoredReviveIsOfferedAndRevivesWithImmunity()
    {
        Game.Play(("prefPropertyBuyBackNum", 1));
        Die();
        Assert.Equal("Use a revive ball?", Game.Text(Use + "Content/Title"));
        Assert.Equal("1", Game.Text(Use + "Content/Num"));
        // Using the ball spends it and revives the player with energy 7. A hit straight afterwards
        // leaves the round running, and no buy-back dialog appears.
        Game.Click(Use + "BTN/Positive");
        Game.Wait(0.5f);
        Assert.Equal(0, PlayerPrefs.GetInt("prefPropertyBuyBackNum"));
        Assert.Equal(7, Game.Current._player._energy._Value);
        Game.Hit("Fraise");
        Game.Wait(1.2f);
        Assert.True(Game.Current._isRunning);
        Assert.Equal("", Game.Text(BuyBack + "Content/Title"));
    }

    [Fact]
    public void CoinsReviveThenTheStoreOffersRevivePacks()
    {
        // The guide is marked as passed, so this first game is a normal round. Prices are set for
        // the three store products the dialogs can show.
        Game.StartWith(("prefPassedGuide", 1));
        CalvoRoHandle.SetUserType(UserType.Guest);
        CalvoRoHandle.SetWallet(20);
        CalvoRoHandle.SetPrice(_Config._iapBoostsID, "$0.99", 0.99);
        CalvoRoHandle.SetPrice(_Config._iapReviesID, "$4.99", 4.99);
        CalvoRoHandle.SetPrice(_Config._iapRevieID, "$0.99", 0.99);
        Game.Wait(11);
        Game.Click("UI/Home/UI2/_btn_StartGame");
        Game.Wait(0.6f);
        Die();
        // The coin revive costs 20, which is the whole wallet.
        Assert.Equal("20", Game.Text(BuyBack + "BTN/Positive/_txt_CANum"));
        Game.Click(BuyBack + "BTN/Positive");
        Assert.Equal(0, CalvoRoHandle.GetCurrentCredit());
        Game.Wait(5);
        // The second death offers a revive pack at the set price, and the Bottom button ends the
        // round.
        Die();
        Assert.Equal("$0.99", Game.Text("TipUI/Tip/IAPDialog/Right/Button/Price"));
        Game.Click("TipUI/Tip/IAPDialog/Bottom/Button");
        Assert.False(Game.Current._isRunning);
    }

    [Fact]
    public void ShortOfCoinsTheGameEnds()
    {
        Game.Play();
        CalvoRoHandle.SetUserType(UserType.Guest);
        // With 5 coins, below the cost of 20, the revive fails; dismissing the notice ends the
        // game and shows the end screen.
        CalvoRoHandle.SetWallet(5);
        Die();
        Game.Click(BuyBack + "BTN/Positive");
        Game.Wait(1);
        Assert.Equal("Not enough coins.", Game.Text("TipUI/Tip/DialogTip/Content/Title"));
        Game.Click("TipUI/Tip/DialogTip/BTN/Negative");
        Assert.False(Game.Current._isRunning);
        Assert.True(Game.Shown(End + "_txt_BestScore"));
    }

    [Fact]
    public void GameOverSavesTheScoreAndHomeCountsItUpWithTheRecordOnce()
    {
        // Best score 3 is saved, and one Food brings the score to 5.
        Game.Play(("prefBestScore", 3));
        Game.Hit("Food");
        Die();
        Game.Click(BuyBack + "BTN/Negative");
        // Game over stores the new best, then clears the current score and the break-record flag.
        Assert.Equal(5, PlayerPrefs.GetInt("prefBestScore"));
        Assert.Equal(0, PlayerPrefs.GetInt("prefCurScore"));
        Assert.Equal(0, PlayerPrefs.GetInt("prefBreakRecord"));
        Assert.False(Game.Shown("UI/Home/UI1/LOGO_E"));
        Assert.Equal("5", Game.Text(End + "_txt_BestScore"));
        Game.Wait(0.5f);
        // The current score counts up: it is below 5 at 0.5 s and reaches 5 by 1.1 s, and only
        // then does the record effect play.
        Assert.True(int.Parse(Game.Text(End + "_txt_CurScore")) < 5);
        Game.Wait(0.6f);
        Assert.Equal("5", Game.Text(End + "_txt_CurScore"));
        Game.Wait(0.5f);
        Assert.True(Game.Shown(End + "_effect_BreakRecord/Particle"));

        // A second round scoring 0 keeps the best at 5 and plays no record effect.
        Game.Click("UI/Home/UI2/_btn_StartGame");
        Game.Wait(0.6f);
        Die();
        Game.Click(BuyBack + "BTN/Negative");
        Game.Wait(2);
        Assert.Equal("0", Game.Text(End + "_txt_CurScore"));
        Assert.Equal(5, PlayerPrefs.GetInt("prefBestScore"));
        Assert.False(Game.Shown(End + "_effect_BreakRecord/Particle"));
    }

    [Fact]
    public void PauseStopsTheMapAndTouchUntilResumedOrGoesHome()
    {
        Game.Play();
        // The first child of Maps is the map that scrolls.
        var map = Game.Find("Main/Game/Maps").transform.GetChild(0);
        Game.Click("UI/Game/UI1/_btn_Pause");
        Assert.True(_Main._Instance._IsPause);
        float y = map.position.y;
        // While paused, a touch moves neither the map nor the player.
        Game.Down(420, 300);
        Game.Wait(1);
        Assert.Equal(y, map.position.y);
        Assert.Equal(0, Game.Find("Main/Game/Player").transform.position.x);

        Game.Click("TipUI/Pause/UI/_btn_SwitchModel");
        Assert.Equal(1, PlayerPrefs.GetInt("prefCurOperationModel"));
        Assert.Equal("跟随模式", Game.Find("TipUI/Pause/UI/_btn_SwitchModel").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Game.Click("TipUI/Pause/UI/_btn_Recover");
        Game.Wait(1);
        Assert.False(_Main._Instance._IsPause);
        // After resuming, the map moves down by more than 0.5 units within one second.
        Assert.True(map.position.y < y - 0.5f);

        // Losing focus pauses the game as well, and GoHome ends the round and returns to the logo.
        _Main._Instance.gameObject.SendMessage("OnApplicationFocus", false);
        Assert.True(_Main._Instance._IsPause);
        Game.Click("TipUI/Pause/UI/_btn_GoHome");
        Game.Wait(0.5f);
        Assert.False(Game.Current._isRunning);
        Assert.True(Game.Shown("UI/Home/UI1/LOGO_E"));
    }

    [Fact]
    public void FirstGamePlaysTheGuideThroughADeathAndPassesAtItsEnd()
    {
        // On a fresh save the first game runs the guide, starting on a map of height 10.
        Game.Start();
        Game.Click("UI/Home/UI2/_btn_StartGame");
        Game.Wait(1);
        Assert.Equal(10, Game.Find("Main/Game/Maps").transform.GetChild(0).GetComponent<_Map>()._height);
        var tip = Game.Find("TipUI/Tip/TextTip").GetComponent<UnityEngine.UI.Image>();
        Assert.Equal("引导拖动_EN", tip.sprite.name);
        Game.Wait(1.2f);
        // The tip moves from dragging to eating once energy has passed 14.
        Assert.True(Game.Current._player._energy._Value > 14);
        Assert.Equal("引导吃球_EN", tip.sprite.name);
        Die();
        Assert.Equal("Oops! Try again: eat the balls and dodge the red ones.", Game.Text("TipUI/Tip/DialogTip/Content/Title"));
        // During the death dialog the tip stays the same. Dismissing the dialog moves it to the
        // dodging tip and keeps the round running, and the guide counts as passed only about 4 s
        // later.
        Game.Wait(2);
        Assert.Equal("引导吃球_EN", tip.sprite.name);
        Game.Click("TipUI/Tip/DialogTip/BTN/Negative");
        Game.Wait(0.5f);
        Assert.Equal("引导躲避_EN", tip.sprite.name);
        Assert.True(Game.Current._isRunning);
        Assert.Equal(0, PlayerPrefs.GetInt("prefPassedGuide"));
        Game.Wait(4);
        Assert.Equal(1, PlayerPrefs.GetInt("prefPassedGuide"));
    }

    [Fact]
    public void BattleStartAndEachRealScoreChangeAreReported()
    {
        string printed = Game.Printed(() =>
        {
            Game.Play();
            Game.Hit("Food");
            Game.Wait(1.5f);
            Game.Hit("Food");
        });
        Assert.Contains("[CalvoRo] battle start", printed);
        Assert.Contains("[CalvoRo] score 5 (+5)", printed);
        Assert.Contains("[CalvoRo] score 10 (+5)", printed);
        // Two Food hits 1.5 s apart give reports with running totals 5 and 10. The count of
        // exactly two shows that no other score reports were printed.
        Assert.Equal(2, printed.Split("[CalvoRo] score").Length - 1);
    }
}
