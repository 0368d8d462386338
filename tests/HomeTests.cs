/*
 * Drives the home screen through the Game driver to check the daily task, its reward box and the
 * guide bubble. Each test seeds PlayerPrefs, acts by clicking UI paths and waiting, then reads
 * labels, visibility and saved prefs. Points from rounds go into prefTaskScore, and opening the
 * box advances prefTaskIndex. Finishing the last stage locks the task behind a countdown to the
 * next 21:00 local time. The bubble tests set platform state between two starts and check which
 * message wins.
 */
using System;
using Dranovex.CalvoRo;
using UnityEngine;
using Xunit;

// The daily task and its box, opening the box, the guide bubble.
public class HomeTests
{
    const string Task = "UI/Home/UI2/_panel_task/";
    const string Tip = "TipUI/Tip/DialogTip/";
    const string Bubble = "UI/Home/UI1/_panel_Dialog/_txt_Guide";

    [Fact]
    public void FinishedGamesFillTheTaskAndItsBoxOpensAtTheTarget()
    {
        Game.StartWith(("prefPassedGuide", 1));
        Game.Round(2);
        Assert.Equal("10/100", Game.Text(Task + "_txt_TaskScore"));
        // The bar's expected width is its 34 base plus 430.2 times the 0.1 fill of 10/100, so 34 +
        // 43.02 = 77.02, checked to two decimals.
        Assert.Equal(34 + 430.2f * 0.1f, Game.Find(Task + "_img_Bar").GetComponent<RectTransform>().sizeDelta.x, 2);
        Game.Click(Task + "_btn_OpenBox");
        Game.Wait(1);
        Assert.Equal("Score more to open the box.", Game.Text(Tip + "Content/Title"));

        CalvoRoHandle.SetUserType(UserType.Account);
        Game.Round(10);
        Game.Wait(1);
        // After the switch to an Account user, the round is expected to add twice the end-screen
        // score to the earlier 10; a shown score of 45 would give 100.
        Assert.Equal(10 + 2 * int.Parse(Game.Text("UI/Home/UI1/END/_txt_CurScore")), PlayerPrefs.GetInt("prefTaskScore"));
        Assert.Equal("100/100", Game.Text(Task + "_txt_TaskScore"));
        // Opening at the target moves prefTaskIndex from 0 to 1, clears the score, shows the
        // OpenBox button and hides UI/Normal.
        Game.Click(Task + "_btn_OpenBox");
        Game.Wait(0.5f);
        Assert.Equal(1, PlayerPrefs.GetInt("prefTaskIndex"));
        Assert.Equal(0, PlayerPrefs.GetInt("prefTaskScore"));
        Assert.True(Game.Shown("UI/OpenBox/UI/Button"));
        Assert.False(Game.Shown("UI/Normal"));
    }

    [Fact]
    public void AfterTheLastStageTheTaskLocksUntilNineWithAPush()
    {
        // Stage index 2 with 600 points stands for a finished last stage, and the next update time
        // is the coming 21:00 local hour as a Unix time.
        Game.StartWith(("prefPassedGuide", 1), ("prefTaskIndex", 2), ("prefTaskScore", 600),
            ("prefTaskNextUpdateTime", Tools._GetUnixTime(Tools._GetNextLocalTime(21))));
        string printed = Game.Printed(() =>
        {
            Game.Click(Task + "_btn_OpenBox");
            Game.Wait(0.5f);
        });
        Assert.Contains("push scheduled at " + string.Format("{0:yyyy-MM-dd HH}:00:00", Tools._GetNextLocalTime(21)), printed);
        Assert.Equal(1, PlayerPrefs.GetInt("prefTaskLocked"));
        Game.Click("UI/OpenBox/UI/Button");
        Game.Wait(0.5f);
        Assert.True(Game.Shown(Task + "_txt_TimeCount"));
        Assert.False(Game.Shown(Task + "_txt_TaskScore"));
        int left = Tools._GetUnixTime(Tools._GetNextLocalTime(21)) - Tools._GetNowUnixTime();
        // The label is parsed as a TimeSpan and may trail the freshly computed remainder by one
        // second, since a second can tick between the label update and this read.
        Assert.InRange((int)System.TimeSpan.Parse(Game.Text(Task + "_txt_TimeCount")).TotalSeconds, left - 1, left);
        Game.Click(Task + "_btn_OpenBox");
        Game.Wait(1);
        Assert.Equal("Today's tasks are done. New ones come at 21:00.", Game.Text(Tip + "Content/Title"));
    }

    [Fact]
    public void TheCountdownReachingZeroUnlocksTheTask()
    {
        Game.StartWith(("prefTaskLocked", 1), ("prefTaskIndex", 0), ("prefTaskScore", 40),
            ("prefTaskNextUpdateTime", Tools._GetNowUnixTime() + 3));
        // Either value is accepted because a second boundary may pass during start.
        Assert.Contains(Game.Text(Task + "_txt_TimeCount"), new[] { "00:00:03", "00:00:02" });
        Game.Wait(3);
        Assert.Equal(0, PlayerPrefs.GetInt("prefTaskLocked"));
        Assert.Equal(0, PlayerPrefs.GetInt("prefTaskScore"));
        Assert.True(Game.Shown(Task + "_txt_TaskScore"));
        Assert.False(Game.Shown(Task + "_txt_TimeCount"));
    }

    [Fact]
    public void TheOpenedBoxSavesARewardAndGoesHome()
    {
        Game.StartWith(("prefPassedGuide", 1), ("prefTaskScore", 100));
        Game.Click(Task + "_btn_OpenBox");
        Game.Wait(0.5f);
        string icon = Game.Find("UI/OpenBox/Icon").GetComponent<UnityEngine.UI.Image>().sprite.name;
        int boost = PlayerPrefs.GetInt("prefPropertyBoostNum"), revive = PlayerPrefs.GetInt("prefPropertyBuyBackNum"),
            role = PlayerPrefs.GetInt("prefPropertyRoleNum");
        // One role ticket counts as three balls, so a sum of 3 means three boost balls, three
        // revive balls or one ticket. The icon and the text are then checked against whichever
        // count is nonzero, with boost checked first.
        Assert.Equal(3, boost + revive + 3 * role);
        Assert.Equal(boost > 0 ? "加分球" : revive > 0 ? "复活球" : "角色券", icon);
        Assert.Equal(boost > 0 ? "You got 3 x boost ball!" : revive > 0 ? "You got 3 x revive ball!" : "You got 1 x role ticket!",
            Game.Text("UI/OpenBox/UI/Text"));
        Game.Click("UI/OpenBox/UI/Button");
        Game.Wait(0.5f);
        Assert.False(Game.Shown("UI/OpenBox/UI/Button"));
        Assert.True(Game.Shown("UI/Home/UI2/_btn_StartGame"));
    }

    [Fact]
    public void AllRolesUnlockedTheBoxNeverGivesATicket()
    {
        Game.Start();
        PlayerPrefs.SetString("prefRoleUnlock", "1111");
        Game.Start(keepSave: true);
        for (int i = 0; i < 20; i++)
        {
            PlayerPrefs.SetInt("prefTaskScore", 100);
            Game.Click(Task + "_btn_OpenBox");
            Game.Wait(0.5f);
            // Opening moves prefTaskIndex on, so it is reset each time to keep every box at the
            // first stage; 20 boxes of 3 balls give the expected 60.
            PlayerPrefs.SetInt("prefTaskIndex", 0);
            Game.Click("UI/OpenBox/UI/Button");
            Game.Wait(0.5f);
        }
        Assert.Equal(0, PlayerPrefs.GetInt("prefPropertyRoleNum"));
        Assert.Equal(60, PlayerPrefs.GetInt("prefPropertyBoostNum") + PlayerPrefs.GetInt("prefPropertyBuyBackNum"));
    }

    /// <summary>
    /// The first Start gives a fresh save and the second keeps it, so the ints written in between
    /// and the platform action are both in place when the home screen builds the bubble.
    /// </summary>
    static string BubbleAfter(Action platform, params (string key, int value)[] saved)
    {
        Game.Start();
        foreach (var (key, value) in saved) PlayerPrefs.SetInt(key, value);
        Game.Start(keepSave: true, platform: platform);
        return Game.Text(Bubble);
    }

    [Fact]
    public void TheBubbleFollowsItsPriorityChain()
    {
        Assert.Equal("The ranking is open: come and see!", BubbleAfter(() => CalvoRoHandle.SetRankingOpened(true)));
        Assert.Equal("The ranking is open: come and see!", BubbleAfter(() =>
        {
            CalvoRoHandle.SetRankingOpened(true);
            CalvoRoHandle.SetUserType(UserType.Account);
            CalvoRoHandle.SetBriefInfo(true, true);
        }, ("prefOpenedRanking", 1)));
        Assert.Equal("Log in to keep your scores and challenge friends.", BubbleAfter(() =>
        {
            CalvoRoHandle.SetUserType(UserType.Guest);
            CalvoRoHandle.SetBriefInfo(false, true);
        }));
        Assert.Equal("Someone challenged you!", BubbleAfter(() =>
        {
            CalvoRoHandle.SetUserType(UserType.Account);
            CalvoRoHandle.SetBriefInfo(false, true);
        }, ("prefPropertyRoleNum", 1)));
        Assert.Equal("You have a role ticket: spin the wheel!", BubbleAfter(() => CalvoRoHandle.SetUserType(UserType.Account), ("prefPropertyRoleNum", 1)));
        // With nothing else to show, the bubble takes one of three guide texts, so KeyOf maps it
        // back to a key before the check.
        Assert.StartsWith("GuideOtherText", KeyOf(BubbleAfter(() => CalvoRoHandle.SetUserType(UserType.Account))));
    }

    /// <summary>
    /// Returns "GuideOtherText" plus the matching index, or the text itself when none of indices 0
    /// to 2 match, so a failure shows the unexpected message.
    /// </summary>
    static string KeyOf(string text)
    {
        for (int i = 0; i < 3; i++)
            if (_LanguageHandle._GetGuideOtherText(i) == text) return "GuideOtherText" + i;
        return text;
    }

    [Fact]
    public void TheBubbleClickGoesToItsPage()
    {
        BubbleAfter(() => CalvoRoHandle.SetRankingOpened(true));
        Assert.Contains("show ranking list", Game.Printed(() =>
        {
            Game.Click("UI/Home/UI1/_panel_Dialog");
            Game.Wait(0.5f);
        }));
        Assert.Equal(1, PlayerPrefs.GetInt("prefOpenedRanking"));

        BubbleAfter(null);
        Assert.Contains("show user center", Game.Printed(() => Game.Click("UI/Home/UI1/_panel_Dialog")));

        BubbleAfter(() => CalvoRoHandle.SetUserType(UserType.Account), ("prefPropertyRoleNum", 1));
        Game.Click("UI/Home/UI1/_panel_Dialog");
        Game.Wait(0.5f);
        Assert.True(Game.Shown("UI/Role/_list_role"));
    }
}
