/*
 * Exercises shared runtime pieces one at a time: the object pool, language texts and sprites,
 * audio, UI mesh modifiers, button and canvas helpers, food, the frame-rate label, the role light
 * and the recycling ranking list. Set writes serialized fields by reflection, public or not,
 * before a component's first frame, so they act as if assigned in the editor. Mesh tests build a
 * four-vertex quad and read colours or UV1 back by vertex index. The ranking test loads a small
 * JSON scene through Engine.Load and drives the list by invoking the ScrollRect's onValueChanged
 * directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Dranovex.CalvoRo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The object pool, language and audio, the UI components.
public class PartsTests
{
    static void Set(object component, string field, object value)
    {
        // GetField returns null when no such field exists, so a misspelled name fails here with a
        // NullReferenceException.
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(component, value);
    }

    [Fact]
    public void ThePoolMakesGivesBackChildrenFirstAndAfterADelay()
    {
        Game.Start();
        var piece = _ObjectPool.Get("Test/Piece");
        Assert.Equal("Test/Piece", piece.name);
        Assert.True(piece.activeInHierarchy);
        var child = _ObjectPool.Get("Test/Child");
        child.transform.SetParent(piece.transform);

        // Giving back a parent returns its pooled children first, moving them under the pool root
        // named "_ObjectPool".
        _ObjectPool._CallBack(piece.transform);
        Assert.False(piece.activeSelf);
        Assert.Equal("_ObjectPool", child.transform.parent.name);
        Assert.Same(piece, _ObjectPool.Get("Test/Piece"));
        // The pool holds one returned instance, so the next Get must build a new one.
        Assert.NotSame(piece, _ObjectPool.Get("Test/Piece"));

        var late = _ObjectPool.Get("Test/Late");
        _ObjectPool._CallBack(piece, 0.5f);
        _ObjectPool._CallBack(late, 0.2f);
        Game.Wait(0.3f);
        Assert.False(late.activeSelf);
        Assert.True(piece.activeSelf);
        // Giving piece back again replaces its pending delay. It is still active 0.7 seconds after
        // the first 0.5-second call, and it goes only 0.6 seconds after this second call.
        _ObjectPool._CallBack(piece, 0.5f);
        Game.Wait(0.4f);
        Assert.True(piece.activeSelf);
        Game.Wait(0.2f);
        Assert.False(piece.activeSelf);
        Assert.Same(late, _ObjectPool.Get("Test/Late"));
    }

    [Fact]
    public void TextsAndSpritesComeByKeyAndLanguageComponentsSetTheirsOnStart()
    {
        Game.Start();
        Assert.Equal("Locked", _LanguageHandle._GetTxt("LockText"));
        Assert.Equal("Push: off", _LanguageHandle._GetPushText(false));
        Assert.Equal("加分球文案_EN", _LanguageHandle._GetSprite("加分球文案").name);

        var go = new GameObject("Label");
        go.AddComponent<Text>();
        go.AddComponent<Image>();
        Set(go.AddComponent<TextLanguage>(), "key", "RoleNameText2");
        Set(go.AddComponent<SpriteLanguage>(), "key", "打破纪录");
        // Language components apply their key on their first frame, not when they are added.
        Assert.Equal("", go.GetComponent<Text>().text);
        Engine.Frame();
        Assert.Equal("Pepper", go.GetComponent<Text>().text);
        Assert.Equal("打破纪录_EN", go.GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void SoundsPlayOnPooledSourcesUnlessOffAndTheMusicPlaysStopsPausesAndResumes()
    {
        Game.Start();
        var audio = _AudioHandle._Instance;
        audio._Eat();
        var source = Game.Find("_AudioHandle").transform.GetComponentsInChildren<AudioSource>().Single(s => s.name == "AudioSource");
        Assert.Equal("吃", source.clip.name);
        Assert.True(source.isPlaying);
        Game.Wait(0.1f);
        // The one-shot source is back under the pool root within 0.1 seconds.
        Assert.Equal("_ObjectPool", source.transform.parent.name);

        audio._SwitchSound();
        audio._Die();
        // With sound switched off, _Die is expected not to reach the pooled source, which still
        // holds the earlier clip, and the game music volume is 0.
        Assert.Equal("吃", source.clip.name);
        Assert.Equal(0, Game.Find("_AudioHandle/GameBGM").GetComponent<AudioSource>().volume);

        var music = Game.Find("_AudioHandle/GameBGM").GetComponent<AudioSource>();
        audio._PlayBGM(false);
        Assert.True(music.isPlaying);
        audio._PauseBGM(false);
        Assert.False(music.isPlaying);
        audio._UnPauseBGM(false);
        Assert.True(music.isPlaying);
        audio._StopBGM(false);
        Assert.False(music.isPlaying);
        // Stopping the game music leaves NormalBGM playing.
        Assert.True(Game.Find("_AudioHandle/NormalBGM").GetComponent<AudioSource>().isPlaying);
    }

    /// <summary>
    /// Vertices 0 to 3 sit at (0,0), (0,10), (10,10) and (10,0), all white, so index 1 is top-left
    /// and index 3 bottom-right.
    /// </summary>
    static VertexHelper Quad()
    {
        var vh = new VertexHelper();
        foreach (var p in new[] { new Vector2(0, 0), new Vector2(0, 10), new Vector2(10, 10), new Vector2(10, 0) })
            vh.AddVert(new UIVertex { position = p, color = Color.white });
        return vh;
    }

    static Color32 ColorOf(VertexHelper vh, int i)
    {
        var v = new UIVertex();
        vh.PopulateUIVertex(ref v, i);
        return v.color;
    }

    [Fact]
    public void GradientsColourVerticesByPositionAndTheRoleTextFollowsTheTheme()
    {
        Game.Start();
        var gradient = new GameObject("Gradient").AddComponent<Gradient>();
        Set(gradient, "横竖比", 0.5f);
        var vh = Quad();
        gradient.ModifyMesh(vh);
        // With 横竖比 at 0.5, the top-left corner stays white, the bottom-right turns black and the
        // bottom-left is mid-grey at 127.
        Assert.Equal(new Color32(255, 255, 255, 255), ColorOf(vh, 1));
        Assert.Equal(new Color32(0, 0, 0, 255), ColorOf(vh, 3));
        Assert.Equal(new Color32(127, 127, 127, 255), ColorOf(vh, 0));
        gradient.enabled = false;
        vh = Quad();
        gradient.ModifyMesh(vh);
        // A disabled modifier leaves the white vertices as they are.
        Assert.Equal(new Color32(255, 255, 255, 255), ColorOf(vh, 3));

        var go = new GameObject("Role name");
        go.AddComponent<Text>();
        var roleText = go.AddComponent<_RoleGradientText>();
        var schemes = _Config._Instance._配色方案;
        vh = Quad();
        roleText.ModifyMesh(vh);
        Assert.Equal(((Color32)schemes[0]._Logo左边), ColorOf(vh, 1));
        // After 4.1 seconds the role text moves from colour scheme 0 to scheme 1, and its left and
        // right logo colours land on the two corners.
        Game.Wait(4.1f);
        vh = Quad();
        roleText.ModifyMesh(vh);
        Assert.Equal(((Color32)schemes[1]._Logo左边), ColorOf(vh, 1));
        Assert.Equal(((Color32)schemes[1]._Logo右边), ColorOf(vh, 3));
    }

    [Fact]
    public void VertexIndicesBecomeUV1()
    {
        Game.Start();
        var vh = Quad();
        new GameObject("Text").AddComponent<VertIndexAsUV1>().ModifyMesh(vh);
        var uv = Enumerable.Range(0, 4).Select(i =>
        {
            var v = new UIVertex();
            vh.PopulateUIVertex(ref v, i);
            return v.uv1;
        });
        // The expected uv1 values for indices 0 to 3 are the corners (0,0), (0,1), (1,1) and
        // (1,0).
        Assert.Equal(new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) }, uv);
    }

    [Fact]
    public void OutlineAdapterAndFoodSetTheirValues()
    {
        Game.Start();
        var go = new GameObject("Button");
        var image = go.AddComponent<Image>();
        image.sprite = new Sprite { texture = new Texture2D(140, 70) };
        go.AddComponent<_Outline>();
        Engine.Frame();
        Assert.Equal("ImageEffect/_Outline", image.material.name);
        // On a 140 by 70 sprite, 0.05 and 0.1 of each side both come to 7 pixels, giving an even
        // border.
        Assert.Equal(0.05f, (float)image.material.values["_sideX"], 4);
        Assert.Equal(0.1f, (float)image.material.values["_sideY"], 4);
        Assert.Equal(0.4f, (float)image.material.values["_alpha"], 4);

        var canvas = new GameObject("Canvas");
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(100, 2272);
        canvas.AddComponent<_CanvesAdapter>();
        // The adapter rewrites the canvas size from 100 by 2272 to 1280 by 1136.
        Assert.Equal(new Vector2(1280, 1136), ((RectTransform)canvas.transform).sizeDelta);

        var food = new GameObject("MapComponent/Food");
        var collider = food.AddComponent<Collider2D>();
        var body = new GameObject("Body");
        body.transform.SetParent(food.transform);
        var anim = body.AddComponent<Animator>();
        food.AddComponent<_Food>();
        // A trigger hit plays 被吃掉 on the child Animator and turns the collider off. Enabling the
        // object again, as pool reuse does, turns the collider back on.
        food.SendMessage("OnTriggerEnter2D", (Collider2D)null);
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("被吃掉"));
        Assert.False(collider.enabled);
        food.SetActive(false);
        food.SetActive(true);
        Assert.True(collider.enabled);
    }

    [Fact]
    public void DebugToolsShowTheFramesPerSecondInTheirColour()
    {
        Game.Start();
        var text = new GameObject("FPS").AddComponent<Text>();
        text.gameObject.AddComponent<DebugTools>();
        Assert.Equal(60, Application.targetFrameRate);
        var until = DateTime.Now.AddSeconds(1.1);
        // Frames about 40 milliseconds apart give roughly 25 per second, well under the 60 target,
        // so the label turns red. Unthrottled frames afterwards turn it green.
        while (DateTime.Now < until)
        {
            Thread.Sleep(40);
            Engine.Frame();
        }
        Assert.StartsWith("FPS:", text.text);
        Assert.InRange(float.Parse(text.text.Substring(4)), 5, 40);
        Assert.Equal(Color.red, text.color);
        until = DateTime.Now.AddSeconds(1.1);
        while (DateTime.Now < until) Engine.Frame();
        Assert.Equal(Color.green, text.color);
    }

    [Fact]
    public void AnimatedButtonsClickOnlyAfterThePressAnimation()
    {
        Game.Start();
        foreach (var type in new[] { typeof(_AnimBtn), typeof(_AnimBtnOutline) })
        {
            var go = new GameObject("Button");
            go.AddComponent<Image>();
            // The Animator's events map runs _AnimOver on entering Pressed, and the click is
            // delivered only after that, on the next frame.
            go.AddComponent<Animator>().events["Pressed"] = new[] { "_AnimOver" };
            var button = (Button)go.AddComponent(type);
            int clicks = 0;
            button.onClick.AddListener(() => clicks++);
            button.OnPointerClick(new UnityEngine.EventSystems.PointerEventData());
            Assert.Equal(0, clicks);
            Assert.True(go.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Pressed"));
            Engine.Frame();
            Assert.Equal(1, clicks);
        }
    }

    [Fact]
    public void RoleLightFollowsTheAmountAndShowsOrHides()
    {
        Game.Start();
        var light = Game.Find("UI/Role/_list_role/Light").GetComponent<RoleLight>();
        light._SetAmount(1);
        // Amount 1 gives Light1 a y scale of 0.95 and Light2 half alpha; amount 0 gives Light2 a y
        // scale of 0.85.
        Assert.Equal(0.95f, Game.Find("UI/Role/_list_role/Light/Light1").transform.localScale.y, 4);
        Assert.Equal(0.5f, Game.Find("UI/Role/_list_role/Light/Light2").GetComponent<CanvasGroup>().alpha, 4);
        light._SetAmount(0);
        Assert.Equal(0.85f, Game.Find("UI/Role/_list_role/Light/Light2").transform.localScale.y, 4);
        light._Hide();
        Assert.False(Game.Find("UI/Role/_list_role/Light/Light1").activeSelf);
        light._Show();
        Assert.True(Game.Find("UI/Role/_list_role/Light/Light2").activeSelf);
    }

    /// <summary>
    /// Builds a row template that starts inactive and binds each _RankingItem field to a child by
    /// name. It also points the ScrollRect at the viewport and content and sets the viewport to 600
    /// by 490.
    /// </summary>
    const string RankingScene = @"{
  ""Ranking/Row"": { ""active"": false, ""_RankingItem"": { ""_txt_Rank"": ""Rank"", ""_rImg_BG"": ""BG"", ""_go_Line"": ""Line"",
    ""_txt_TimeCount"": ""Time"", ""_rImg_Icon"": ""Icon"", ""_txt_Name"": ""Name"", ""_txt_Score"": ""Score"", ""_btn_Challenge"": ""Challenge"" } },
  ""Ranking"": { ""ScrollRect"": { ""content"": ""Viewport/Content"", ""viewport"": ""Viewport"" }, ""_RankingList"": { ""item_prefab"": ""Row"" } },
  ""Ranking/Viewport"": { ""RectTransform"": { ""sizeDelta"": [ 600, 490 ] } }
}";

    [Fact]
    public void RankingRowsAreMadeForTheViewportAndRecycledWhileScrolling()
    {
        Game.Start();
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".json");
        File.WriteAllText(file, RankingScene);
        Engine.Load(file);
        var list = Game.Find("Ranking").GetComponent<_RankingList>();
        // Twenty rows with descending scores. Row 1 gets int.MaxValue as uid, and its visible Line
        // and disabled Challenge button are checked below.
        var rows = Enumerable.Range(0, 20).Select(i => (object)new RankUserInfo { rank = i, uid = i == 1 ? int.MaxValue : i, name = "P" + i, score = 100 - i }).ToArray();
        list._SetData(rows);
        var content = Game.Find("Ranking/Viewport/Content").transform;
        // Seven row objects are made for the 490-high viewport, six of them active at the top.
        Assert.Equal(7, content.childCount);
        string[] Shown() => Enumerable.Range(0, content.childCount).Select(content.GetChild).Where(t => t.gameObject.activeSelf)
            .Select(t => t.Find("Name").GetComponent<Text>().text).OrderBy(n => int.Parse(n.Substring(1))).ToArray();
        Assert.Equal(new[] { "P0", "P1", "P2", "P3", "P4", "P5" }, Shown());
        var first = Enumerable.Range(0, content.childCount).Select(content.GetChild).First(t => t.Find("Name").GetComponent<Text>().text == "P1");
        Assert.Equal("99", first.Find("Score").GetComponent<Text>().text);
        // P1 is placed at y -98 in the content.
        Assert.Equal(-98, ((RectTransform)first).anchoredPosition.y);
        Assert.True(first.Find("Line").gameObject.activeSelf);
        Assert.False(first.Find("Challenge").GetComponent<Button>().enabled);

        for (float y = 1; y >= 0.5f; y -= 0.02f)
            Game.Find("Ranking").GetComponent<ScrollRect>().onValueChanged.Invoke(new Vector2(0, y));
        Assert.Equal(new[] { "P7", "P8", "P9", "P10", "P11", "P12" }, Shown());
        // Scrolling reuses the same seven objects instead of making more.
        Assert.Equal(7, content.childCount);
        var scroll = Game.Find("Ranking").GetComponent<ScrollRect>();
        scroll.onValueChanged.Invoke(new Vector2(0, 1));
        // Jumping straight back to the top restores P0 to P5, and a normalized y of 0.4 shows P9
        // to P14.
        Assert.Equal(new[] { "P0", "P1", "P2", "P3", "P4", "P5" }, Shown());
        scroll.onValueChanged.Invoke(new Vector2(0, 0.4f));
        Assert.Equal(new[] { "P9", "P10", "P11", "P12", "P13", "P14" }, Shown());

        list._SetData(rows.Take(3).ToArray());
        scroll.onValueChanged.Invoke(new Vector2(0, 0));
        list._SetData(rows.Take(3).ToArray());
        // After a short list and a scroll to the bottom, setting three rows again shows exactly P0
        // to P2.
        Assert.Equal(new[] { "P0", "P1", "P2" }, Shown());
    }
}
