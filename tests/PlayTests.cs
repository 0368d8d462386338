/*
 * Plays rounds through Game.Play with simulated pointer input and Game.Hit. It then checks ball
 * position, map scrolling and pooling, energy, levels, immunity and the record alert, plus the
 * level and map-band rules in the config singletons. Radius grows linearly with energy, reaching
 * 1.92 world units at the cap of 20.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Playing a game, and the rules it rests on.
public class PlayTests
{
    static _Player Player { get { return Game.Current._player; } }
    static Vector3 Ball { get { return Game.Find("Main/Game/Player").transform.position; } }
    static float Radius { get { return 1.92f * Player._energy._Value / 20; } }
    static string Score { get { return Game.Text("UI/Game/UI1/_txt_Score"); } }

    [Fact]
    public void DragMovesTheBallRelativelyInsideThePlayArea()
    {
        Game.Play();
        Game.Down(320, 300);
        Game.Move(420, 300);
        Game.Wait(1);
        // A drag of 100 pixels to the right is expected to leave the ball at x 1.2.
        Assert.Equal(1.2f, Ball.x, 2);
        Assert.Equal(0.356f, Ball.y, 2);
        Game.Move(2000, -500);
        Game.Wait(1);
        // An out-of-range drag clamps the ball to x 3.2 minus its radius and y -5.68 plus it.
        Assert.Equal(3.2f - Radius, Ball.x, 1);
        Assert.Equal(-5.68f + Radius, Ball.y, 1);
        Game.Up();
        var at = Ball;
        Game.Move(320, 900);
        Game.Wait(0.5f);
        Assert.Equal(at.x, Ball.x, 2);
    }

    [Fact]
    public void FollowModeKeepsTheBallAboveTheFinger()
    {
        Game.Play(("prefCurOperationModel", 1));
        Game.Down(420, 300);
        Game.Wait(1);
        Assert.Equal(1f, Ball.x, 2);
        // In follow mode the ball keeps the finger's x and sits its radius plus 0.5 above y -2.68.
        Assert.Equal(-2.68f + Radius + 0.5f, Ball.y, 1);
    }

    [Fact]
    public void MapsScrollDownAndAreRecycledToThePool()
    {
        Game.Play();
        var maps = Game.Find("Main/Game/Maps").transform;
        var first = maps.GetChild(0);
        Assert.Equal("MapComponent/Map", first.name);
        var food = Engine.Scene().First(g => g.name == "MapComponent/Food" && g.activeInHierarchy);
        food.SendMessage("OnTriggerEnter2D");
        Assert.False(food.GetComponent<Collider2D>().enabled, "an eaten food cannot be eaten again");
        float y = first.position.y;
        Game.Wait(2);
        // Two seconds move the map 3 units down, 1.5 units a second.
        Assert.Equal(y - 3, first.position.y, 1);
        Game.Wait(12);
        // A map below y -6 must not stay active, and at most four maps exist at once.
        Assert.False(first.gameObject.activeInHierarchy && first.position.y < -6, "a map below the screen goes back to the pool");
        Assert.True(Engine.Scene().Count(g => g.name == "MapComponent/Map") <= 4);
        for (int i = 0; i < 5 && !food.activeInHierarchy; i++) Game.Wait(1);
        Assert.True(food.GetComponent<Collider2D>().enabled, "a food reused from the pool can be eaten again");
    }

    [Fact]
    public void EnergyDecaysFoodFeedsAndScoresAndIsCapped()
    {
        Game.Play();
        float energy = Player._energy._Value;
        Game.Wait(1);
        Assert.Equal(energy - 0.5f, Player._energy._Value, 2);
        Game.Hit("Food");
        Assert.Equal("5", Score);
        energy = Player._energy._Value;
        Game.Wait(1);
        // Eating adds 2 energy, against 0.5 lost per second.
        Assert.Equal(energy + 2 - 0.5f, Player._energy._Value, 2);
        for (int i = 0; i < 10; i++) Game.Hit("Food");
        Game.Wait(3);
        Assert.Equal(20, Player._energy._Value);
        // Ten more foods cap energy at 20, and the scale becomes 1.92 over 1.28, which is 1.5.
        Assert.Equal(1.92f / 1.28f, Game.Find("Main/Game/Player").transform.localScale.x, 3);
    }

    [Fact]
    public void LevelsRiseAndFallWithEnergyShowingTheDigitAndPlayingTheSound()
    {
        Game.Play();
        var digit = Game.Find("UI/Game/升降级/数字/Num").GetComponent<Image>();
        var anim = Game.Find("UI/Game/升降级").GetComponent<Animator>();
        Game.Hit("Food");
        Game.Hit("Food");
        Game.Wait(1.5f);
        Assert.Equal(1, Player._level);
        // The digit sprite shows the level plus one, here 数字2 at level 1.
        Assert.Equal("数字2", digit.sprite.name);
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("升级"));
        Assert.Contains(Engine.Scene(), g => g.GetComponents<AudioSource>().Any(a => a.clip != null && a.clip.name == "升级"));
        Game.Hit("Food");
        // Points per food follow the level: 5 and 5 at level 0, then 10 at level 1, for a total of
        // 20.
        Assert.Equal("20", Score);
        Game.Wait(14);
        Assert.Equal(0, Player._level);
        Assert.Equal("数字1", digit.sprite.name);
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("降级"));
    }

    [Fact]
    public void RecoverGivesImmunityThatASecondRecoverExtends()
    {
        Game.Play();
        var material = _Config._Instance._角色材质球;
        Game.Hit("Recover");
        Game.Wait(0.5f);
        // Recover sets energy to 7, and the material's alpha then flickers below 0.5 within 60
        // frames.
        Assert.Equal(7, Player._energy._Value);
        float lowest = 1;
        for (int i = 0; i < 60; i++)
        {
            Engine.Frame();
            lowest = System.Math.Min(lowest, material.color.a);
        }
        Assert.True(lowest < 0.5f);
        Game.Hit("Fraise");
        Game.Hit("Food");
        Game.Wait(0.5f);
        Assert.True(Game.Current._isRunning);
        Assert.Equal("5", Score);
        // While immune, a Fraise hit does not end the run, and food still scores 5 while energy
        // stays at 7.
        Assert.Equal(7, Player._energy._Value);
        Game.Wait(1.5f);
        Game.Hit("Recover");
        Game.Wait(2.5f);
        Game.Hit("Fraise");
        Game.Wait(1.5f);
        Assert.True(Game.Find("Main/Game/Maps").transform.childCount > 0);
        // After the second Recover and its wait, a Fraise hit leaves the maps in place and the
        // flicker has ended at full alpha. Only the next hit brings the revive dialog.
        Assert.Equal(1, material.color.a);
        Game.Hit("Fraise");
        Game.Wait(1.5f);
        Assert.Equal("Revive and carry on?", Game.Text("TipUI/Tip/BuyBackDialog/Content/Title"));
    }

    [Fact]
    public void BeatingTheBestScorePlaysTheAlertOnce()
    {
        Game.Play(("prefBestScore", 7));
        var tip = Game.Find("TipUI/Tip/TextTip");
        Game.Hit("Food");
        // The first food gives 5, under the best of 7, so no alert; the second reaches 10 and
        // shows it.
        Assert.False(tip != null && tip.activeSelf && tip.GetComponent<Image>().sprite.name == "打破纪录_EN");
        Game.Hit("Food");
        tip = Game.Find("TipUI/Tip/TextTip");
        Assert.Equal("打破纪录_EN", tip.GetComponent<Image>().sprite.name);
        Assert.True(Game.Find("Main/Game/Player/破纪录").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("破纪录"));
        Game.Wait(3.5f);
        Assert.False(tip.activeSelf);
        Game.Hit("Food");
        Game.Wait(0.5f);
        Assert.False(tip.activeSelf);
    }

    [Fact]
    public void LevelsMoveOneStageAtATimeAndScoreByStage()
    {
        Game.Start();
        var config = _Config._Instance;
        Assert.Equal(1, config._GetLevel(0, 100));
        // Each call moves at most one stage. From 0 with 100 it gives 1, from 3 it stays at 3, and
        // from 2 it stays at 2 with 13 but falls to 1 with 11.
        Assert.Equal(3, config._GetLevel(3, 100));
        Assert.Equal(2, config._GetLevel(2, 13));
        Assert.Equal(1, config._GetLevel(2, 11));
        Assert.Equal(0, config._GetLevel(0, 0));
        Assert.Equal(new[] { 5, 10, 15, 20, 0 }, Enumerable.Range(0, 5).Select(config._GetScore));
    }

    [Fact]
    public void MapBandsFollowTheGuideTheQuotasAndTheScore()
    {
        Game.Start();
        var config = Singleton<_MapConfig>._Instance;
        config._Init();
        Assert.Equal("Guide/Map1", config._GetMapPath(0));
        var easy = Enumerable.Range(0, 3).Select(i => config._GetMapPath(0)).ToArray();
        // Before the guide is passed, the first map is the guide map, then three different Easy
        // maps, one Award and then Normal.
        Assert.Equal(3, easy.Distinct().Count());
        Assert.All(easy, p => Assert.StartsWith("Easy/", p));
        Assert.StartsWith("Award/", config._GetMapPath(0));
        Assert.StartsWith("Normal/", config._GetMapPath(0));

        PlayerPrefs.SetInt("prefPassedGuide", 1);
        config._Init();
        Assert.StartsWith("Easy/", config._GetMapPath(0));
        Assert.StartsWith("Award/", config._GetMapPath(350));
        Assert.StartsWith("Hard/", config._GetMapPath(350));
        // Once at 350 the bands stay Hard, even when asked with score 0.
        Assert.StartsWith("Hard/", config._GetMapPath(0));
    }
}
