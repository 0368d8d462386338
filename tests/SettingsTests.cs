/*
 * Opens the settings page from home and checks each toggle by its icon sprite name, its saved
 * preference and the lines printed by platform calls. Ad removal and purchase restore go through
 * CalvoRoHandle's bought state. Ranking and challenge buttons depend on whether the ranking was
 * opened by the platform at start.
 */
using Dranovex.CalvoRo;
using UnityEngine;
using Xunit;

// Settings, and the ranking and challenge pages.
public class SettingsTests
{
    const string Setting = "UI/Setting/";

    static void OpenSettings()
    {
        Game.Click("UI/Home/UI2/_btn_Setting");
        Game.Wait(0.5f);
    }

    /// <summary>
    /// Returns the sprite name of the Image at the path, which is how the tests read a toggle's
    /// state.
    /// </summary>
    static string Icon(string path) { return Game.Find(path).GetComponent<UnityEngine.UI.Image>().sprite.name; }

    [Fact]
    public void SettingsSwitchSoundModelAndPushThenClose()
    {
        Game.Start();
        OpenSettings();
        Assert.Equal("音效开", Icon(Setting + "UI2/Table/_btn_SwitchSound"));
        Assert.Equal("Push: on", Game.Text(Setting + "UI1/_btn_SetPush/_txt_PushText"));

        Game.Click(Setting + "UI2/Table/_btn_SwitchSound");
        Assert.Equal("音效关", Icon(Setting + "UI2/Table/_btn_SwitchSound"));
        // First start saves 0, so 1 here means the sound is off, and the background music is muted
        // to volume 0.
        Assert.Equal(1, PlayerPrefs.GetInt("prefSoundState"));
        Assert.Equal(0, Game.Find("_AudioHandle/NormalBGM").GetComponent<AudioSource>().volume);

        Game.Click(Setting + "UI2/Table/_btn_SwitchModel");
        Assert.Equal("跟随模式", Icon(Setting + "UI2/Table/_btn_SwitchModel"));
        Assert.Equal(1, PlayerPrefs.GetInt("prefCurOperationModel"));

        // The push toggle shows up both in printed output and in its label.
        Assert.Contains("push off", Game.Printed(() => Game.Click(Setting + "UI1/_btn_SetPush")));
        Assert.Equal("Push: off", Game.Text(Setting + "UI1/_btn_SetPush/_txt_PushText"));

        Assert.Contains("[Application] open URL", Game.Printed(() => Game.Click(Setting + "UI2/Table/_btn_Appraise")));

        Game.Click(Setting + "UI2/_btn_Close");
        Game.Wait(0.5f);
        Assert.False(Game.Shown(Setting + "UI2/_btn_Close"));
        Assert.True(Game.Shown("UI/Home/UI2/_btn_StartGame"));
    }

    [Fact]
    public void RemovingAdsStaysUnpaidUntilATestPays()
    {
        Game.Start();
        OpenSettings();
        // Before any purchase, removing ads reports that it is not paid and a restore finds
        // nothing, so the flag stays 0.
        Assert.Contains("gluttony.removeads: not paid", Game.Printed(() => Game.Click(Setting + "UI1/_btn_RemoveAD")));
        Assert.Contains("0 restored", Game.Printed(() => Game.Click(Setting + "UI1/_btn_RecoverBuy")));
        Assert.Equal(0, PlayerPrefs.GetInt("prefHadRemoveAd"));

        CalvoRoHandle.MarkBought("gluttony.removeads");
        Assert.Contains("[ADSDK] banner hidden", Game.Printed(() => Game.Click(Setting + "UI1/_btn_RemoveAD")));
        Assert.Equal(1, PlayerPrefs.GetInt("prefHadRemoveAd"));

        // Clearing the flag shows that a restore sets it again and confirms with a dialog.
        PlayerPrefs.SetInt("prefHadRemoveAd", 0);
        Game.Click(Setting + "UI1/_btn_RecoverBuy");
        Game.Wait(1);
        Assert.Equal(1, PlayerPrefs.GetInt("prefHadRemoveAd"));
        Assert.Equal("Purchases restored.", Game.Text("TipUI/Tip/DialogTip/Content/Title"));
    }

    [Fact]
    public void RankingAndChallengePagesOpenAndClosingRefreshesTheBubble()
    {
        Game.Start();
        Game.Click("UI/Home/UI2/_btn_Ranking");
        Game.Wait(0.5f);
        // While the ranking is closed, the button only shows a notice and leaves the opened flag
        // at 0.
        Assert.Equal("The ranking is not open yet.", Game.Text("TipUI/Tip/DialogTip/Content/Title"));
        Assert.Equal(0, PlayerPrefs.GetInt("prefOpenedRanking"));

        // The platform callback opens the ranking during the restart. The home guide announces it,
        // and the first visit sets the flag; a second later the guide falls back to the login
        // prompt.
        Game.Start(platform: () => CalvoRoHandle.SetRankingOpened(true));
        Game.Wait(0.5f);
        Assert.Equal("The ranking is open: come and see!", Game.Text("UI/Home/UI1/_panel_Dialog/_txt_Guide"));
        Assert.Contains("show ranking list", Game.Printed(() =>
        {
            Game.Click("UI/Home/UI2/_btn_Ranking");
            Game.Wait(0.5f);
        }));
        Assert.Equal(1, PlayerPrefs.GetInt("prefOpenedRanking"));
        Game.Wait(1);
        Assert.Equal("Log in to keep your scores and challenge friends.", Game.Text("UI/Home/UI1/_panel_Dialog/_txt_Guide"));

        Assert.Contains("show challenge list", Game.Printed(() =>
        {
            Game.Click("UI/Home/UI2/_btn_Challenge");
            Game.Wait(0.5f);
        }));
    }
}
