/*
 * Drives the game through the Game helpers from saves with the guide passed, and checks how a
 * round starts. Two clicks on Start give only one battle, a challenge invite starts a game without
 * a pause button, and an accepted mission starts one with it. With a best score on the save, Start
 * first offers a boost: a stored one is used or declined, and with none stored the store dialog
 * sells one for money or coins, or skips the offer. Each case begins with Game.StartWith, so the
 * save it starts from holds only the values it passes.
 */
using Dranovex.CalvoRo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Starting a game, and the boost offer.
public class GameStartTests
{
    const string Start = "UI/Home/UI2/_btn_StartGame";
    const string Pause = "UI/Game/UI1/_btn_Pause";

    [Fact]
    public void HomeStartsOneGameWithTheChosenRolesFace()
    {
        Game.StartWith(("prefPassedGuide", 1), ("prefRoleNowIndex", 2));
        string printed = Game.Printed(() =>
        {
            Game.Click(Start);
            Game.Click(Start);
            Game.Wait(0.5f);
        });
        // Splitting on "battle start" gives one more piece than there are matches, so 2 pieces
        // means the second click started nothing more.
        Assert.Equal(2, printed.Split("battle start").Length);
        Assert.True(Game.Current._isRunning);
        Assert.True(Game.Shown(Pause));
        // A saved role index of 2 shows the Role3 child under the player.
        Assert.True(Game.Shown("Main/Game/Player/Role3"));
        Assert.False(Game.Shown("UI/Home"));
    }

    [Fact]
    public void ChallengeStartsWithoutPauseAndMissionStartsToo()
    {
        Game.StartWith(("prefPassedGuide", 1));
        CalvoRoHandle.Raise("onDefaultPageInvitedChallenge", new InviteChallengeInfo());
        Game.Wait(0.5f);
        Assert.True(Game.Current._isRunning);
        Assert.False(Game.Shown(Pause));

        // A fresh start, so the mission is accepted from the home screen and not during the
        // challenge.
        Game.StartWith(("prefPassedGuide", 1));
        string printed = Game.Printed(() =>
        {
            CalvoRoHandle.Raise("onAcceptMission");
            Game.Wait(0.5f);
        });
        Assert.Contains("loading overlay hidden", printed);
        Assert.True(Game.Current._isRunning);
        Assert.True(Game.Shown(Pause));
    }

    const string Use = "TipUI/Tip/UsePropertyDialog/";
    const string Store = "TipUI/Tip/IAPDialog/";
    const string Tip = "TipUI/Tip/DialogTip/";
    const string Tip2 = "TipUI/Tip/_2btn_DialogTip/";

    /// <summary>
    /// The map container holds pieces only once a round is laid out, so it stays empty while a
    /// dialog holds the start.
    /// </summary>
    static bool Playing { get { return Game.Find("Main/Game/Maps").transform.childCount > 0; } }

    [Fact]
    public void WithoutABestScoreTheGameStartsAtOnce()
    {
        // No prefBestScore is saved, so no boost is offered and the three stored boosts stay.
        Game.StartWith(("prefPassedGuide", 1), ("prefPropertyBoostNum", 3));
        Game.Click(Start);
        Game.Wait(0.6f);
        Assert.True(Playing);
        Assert.Equal(3, PlayerPrefs.GetInt("prefPropertyBoostNum"));
    }

    [Fact]
    public void StoredBoostJumpsTheScoreOrIsLeft()
    {
        Game.StartWith(("prefPassedGuide", 1), ("prefBestScore", 100), ("prefPropertyBoostNum", 2));
        Game.Click(Start);
        Game.Wait(0.6f);
        Assert.False(Playing);
        Assert.Equal("Use a boost ball to jump ahead?", Game.Text(Use + "Content/Title"));
        Assert.Equal("2", Game.Text(Use + "Content/Num"));
        Game.Click(Use + "BTN/Positive");
        // The boost is spent on the Positive click, before any frame passes.
        Assert.Equal(1, PlayerPrefs.GetInt("prefPropertyBoostNum"));
        Game.Wait(1.1f);
        // With a best score of 100 the boost lands the score on 80, but not yet 1.1 s after the
        // click; by 1.5 s it shows.
        Assert.Equal("0", Game.Text("UI/Game/UI1/_txt_Score"));
        Game.Wait(0.4f);
        Assert.Equal("80", Game.Text("UI/Game/UI1/_txt_Score"));

        Game.StartWith(("prefPassedGuide", 1), ("prefBestScore", 100), ("prefPropertyBoostNum", 2));
        Game.Click(Start);
        Game.Wait(0.6f);
        Game.Click(Use + "BTN/Negative");
        Game.Wait(1.5f);
        Assert.True(Playing);
        Assert.Equal(2, PlayerPrefs.GetInt("prefPropertyBoostNum"));
        Assert.Equal("0", Game.Text("UI/Game/UI1/_txt_Score"));
    }

    /// <summary>No stored boost and a priced store: the store dialog, on the way to the game.</summary>
    static void ToTheStoreDialog(UserType user, int coins)
    {
        Game.StartWith(("prefPassedGuide", 1), ("prefBestScore", 100));
        CalvoRoHandle.SetPrice(_Config._iapBoostsID, "$0.99", 0.99);
        CalvoRoHandle.SetUserType(user);
        CalvoRoHandle.SetWallet(coins);
        Game.Wait(5);
        Game.Click(Start);
        Game.Wait(1);
        Assert.False(Playing);
        Assert.Equal("$0.99", Game.Text(Store + "Left/Button/Text"));
    }

    [Fact]
    public void StoreDialogBuysUnpaidAndPaysCoins()
    {
        ToTheStoreDialog(UserType.Guest, 50);
        Assert.Contains("purchase request gluttony.boosts: not paid", Game.Printed(() => Game.Click(Store + "Left/Button")));
        // The coin price is 10: the wallet goes from 50 to 40 and one boost is stored, which the
        // use-boost dialog then shows as 1.
        Assert.Contains("pay 10 coins", Game.Printed(() => Game.Click(Store + "Right/Button")));
        Game.Wait(1);
        Assert.Equal(40, CalvoRoHandle.GetCurrentCredit());
        Assert.Equal(1, PlayerPrefs.GetInt("prefPropertyBoostNum"));
        Assert.Equal("1", Game.Text(Use + "Content/Num"));

        ToTheStoreDialog(UserType.Guest, 50);
        // The Bottom choice skips the purchase, and the game goes on to play.
        Game.Click(Store + "Bottom/Button");
        Game.Wait(0.6f);
        Assert.True(Playing);
    }

    [Fact]
    public void CoinChoiceFailsShortOrWithAnErrorOrAsksToLogIn()
    {
        ToTheStoreDialog(UserType.Guest, 5);
        Game.Click(Store + "Right/Button");
        Game.Wait(1);
        Assert.Equal("Not enough coins.", Game.Text(Tip + "Content/Title"));
        // Declining the not-enough-coins tip returns to the store dialog.
        Game.Click(Tip + "BTN/Negative");
        Game.Wait(1);
        Assert.True(Game.Shown(Store + "Right/Button"));

        CalvoRoHandle.SetWallet(50);
        // The next coin charge fails with 500, which brings up the retry tip; Positive retries,
        // and that charge of 10 goes through (50 to 40).
        CalvoRoHandle.FailNextCredit(500);
        Game.Click(Store + "Right/Button");
        Game.Wait(1);
        Assert.Equal("Network error. Try again?", Game.Text(Tip2 + "Content/Title"));
        Game.Click(Tip2 + "BTN/Positive");
        Assert.Equal(40, CalvoRoHandle.GetCurrentCredit());

        // An Empty user is asked to log in instead of being charged; after the user center opens,
        // the store dialog stays up and the wallet keeps its 50.
        ToTheStoreDialog(UserType.Empty, 50);
        Game.Click(Store + "Right/Button");
        Game.Wait(1);
        Assert.Equal("Log in to pay with coins?", Game.Text(Tip2 + "Content/Title"));
        Assert.Contains("show user center", Game.Printed(() => Game.Click(Tip2 + "BTN/Positive")));
        Game.Wait(1);
        Assert.True(Game.Shown(Store + "Right/Button"));
        Assert.Equal(50, CalvoRoHandle.GetCurrentCredit());
    }
}
