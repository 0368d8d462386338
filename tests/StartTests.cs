/*
 * Checks startup. A first start writes default preferences and shows home, and a restart with
 * keepSave loads the saved values. A zh-CN UI culture selects the Chinese logo, texts and sprites.
 * The background and obstacle materials take their colours from the config's schemes as time
 * passes.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

// First start, later start, language, colour theme, home screen.
public class StartTests
{
    const string Home = "UI/Home/UI1/";

    [Fact]
    public void FirstStartWritesDefaultsAndShowsHome()
    {
        Game.Start();
        Assert.Equal(1, PlayerPrefs.GetInt("prefNeedReset"));
        Assert.Equal(0, PlayerPrefs.GetInt("prefBestScore"));
        Assert.Equal(0, PlayerPrefs.GetInt("prefSoundState"));
        // By default only the first role is unlocked.
        Assert.Equal("1000", PlayerPrefs.GetString("prefRoleUnlock"));

        Assert.True(Game.Shown(Home + "LOGO_E"));
        Assert.False(Game.Shown(Home + "END"));
        Assert.Equal("0/100", Game.Text("UI/Home/UI2/_panel_task/_txt_TaskScore"));
        Assert.Equal("Log in to keep your scores and challenge friends.", Game.Text(Home + "_panel_Dialog/_txt_Guide"));
        // After 0.2 s the dialog panel has reached full scale, and no errors have been logged.
        Game.Wait(0.2f);
        Assert.Equal(Vector3.one, Game.Find(Home + "_panel_Dialog").transform.localScale);
        Assert.Equal(0, Engine.Errors);
    }

    [Fact]
    public void LaterStartKeepsSavedProgress()
    {
        Game.Start();
        PlayerPrefs.SetInt("prefBestScore", 120);
        PlayerPrefs.SetString("prefRoleUnlock", "1010");

        Game.Start(keepSave: true);
        Assert.Equal(120, PlayerPrefs.GetInt("prefBestScore"));
        Assert.Equal("1010", PlayerPrefs.GetString("prefRoleUnlock"));
        Assert.True(Game.Shown(Home + "LOGO_E"));
    }

    [Fact]
    public void ChineseMachineGetsChineseTextsAndSprites()
    {
        // The culture is saved here and restored in finally, so later tests run with the original
        // culture.
        var culture = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");
        try
        {
            Game.Start();
            Assert.True(Game.Shown(Home + "LOGO_C"));
            Assert.Equal("登录后可以保存成绩、挑战好友。", Game.Text(Home + "_panel_Dialog/_txt_Guide"));
            // _GetSprite adds the language suffix to the base name.
            Assert.Equal("引导拖动_ZH", _LanguageHandle._GetSprite("引导拖动").name);
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }
    }

    [Fact]
    public void ColourThemeCyclesThroughTheSchemes()
    {
        Game.Start();
        var config = _Config._Instance;
        var background = config._背景材质球;
        // The background starts on scheme 0, is mid-transition at 2.5 s, and has reached scheme 1
        // by 3.6 s, with the obstacle material changed as well.
        Assert.Equal(config._配色方案[0]._背景顶部, (Color)background.values["_FromColor"]);
        Game.Wait(2.5f);
        Assert.NotEqual(config._配色方案[0]._背景顶部, (Color)background.values["_FromColor"]);
        Game.Wait(1.1f);
        Assert.Equal(config._配色方案[1]._背景顶部, (Color)background.values["_FromColor"]);
        Assert.Equal(config._配色方案[1]._障碍, config._障碍材质球.color);
    }
}
