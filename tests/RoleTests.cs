/*
 * Drives the role screen through the Game harness: each test seeds saved preferences, opens the
 * role wheel from home, then drags, clicks or calls the RoleList directly and checks texts,
 * PlayerPrefs and the coin wallet. OpenWheel has to run first, because Wheel, Drag and Locks all
 * read the live scene it opens. The tests treat the unlock preference as one character per role,
 * with '1' marking an unlocked role. Role names, sprites and tables are numbered from 1, so role
 * index i shows as i + 1.
 */
using System.IO;
using System.Linq;
using Dranovex.CalvoRo;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The role wheel, spinning it, choosing a role; and the wheel's rules.
public class RoleTests
{
    const string List = "UI/Role/_list_role";
    const string Name = List + "/Name";
    /// <summary>
    /// The spin button sits on the wheel's inner ring; clicking it starts a spin.
    /// </summary>
    const string Spin = List + "/内环/按钮";
    /// <summary>
    /// Ends with a slash, so child paths are appended to it directly.
    /// </summary>
    const string Reveal = "UI/Role/_plane_ShowRole/";

    /// <summary>
    /// A plain start comes first so the defaults exist. The unlock string and the given ints then
    /// overwrite them, and a restart with keepSave makes the game load these seeded values. The 0.6
    /// s wait lets the wheel finish opening before anything is asserted.
    /// </summary>
    static void OpenWheel(string unlocked, params (string key, int value)[] saved)
    {
        Game.Start();
        PlayerPrefs.SetString("prefRoleUnlock", unlocked);
        foreach (var (key, value) in saved) PlayerPrefs.SetInt(key, value);
        Game.Start(keepSave: true);
        Game.Click("UI/Home/UI1/_btn_Role");
        Game.Wait(0.6f);
    }

    /// <summary>
    /// The wheel is looked up again on every access, so it is the RoleList in the scene at that
    /// moment.
    /// </summary>
    static RoleList Wheel { get { return Game.Find(List).GetComponent<RoleList>(); } }

    /// <summary>
    /// Sends one begin, drag and end sequence with a single horizontal delta, then waits a second
    /// for the wheel to settle on a role.
    /// </summary>
    static void Drag(float dx)
    {
        Wheel.OnBeginDrag(new PointerEventData());
        Wheel.OnDrag(new PointerEventData { delta = new Vector2(dx, 0) });
        Wheel.OnEndDrag(new PointerEventData());
        Game.Wait(1);
    }

    /// <summary>
    /// Counts every active object named Lock anywhere in the scene.
    /// </summary>
    static int Locks { get { return Engine.Scene().Count(g => g.name == "Lock" && g.activeInHierarchy); } }

    [Fact]
    public void TheWheelShowsEveryRoleWithLocksAndTurnsOnADrag()
    {
        // With "1010", roles 0 and 2 are unlocked, so two locks show. Index 2 is saved, so the
        // wheel opens on Moon and shows the Role3 table.
        OpenWheel("1010", ("prefRoleNowIndex", 2));
        Assert.Equal("Moon", Game.Text(Name));
        Assert.Equal(2, Locks);
        Assert.True(Game.Shown(List + "/Content/Item(Clone)/Table/Role3"));
        // One item per role, four in all.
        Assert.Equal(4, Engine.Scene().Count(g => g.name == "Item(Clone)" && g.activeInHierarchy));

        // A drag of 200 moves one role forward, from 2 to 3. Role 3 is locked, so the name reads
        // Locked.
        Drag(200);
        Assert.Equal("Locked", Game.Text(Name));
        Assert.Equal(3, Wheel._nowRoleIndex);
        // The second drag of 200 wraps from 3 back to 0.
        Drag(200);
        Assert.Equal("Bubble", Game.Text(Name));
        // A drag of -80 is too short to change the role.
        Drag(-80);
        Assert.Equal("Bubble", Game.Text(Name));
        // A drag of -400 moves two roles back, wrapping from 0 to 2.
        Drag(-400);
        Assert.Equal("Moon", Game.Text(Name));
    }

    [Fact]
    public void ATicketSpinUnlocksALockedRoleRevealsItAndShares()
    {
        // Only role 0 is unlocked, and one spin ticket is stored.
        OpenWheel("1000", ("prefPropertyRoleNum", 1));
        Game.Click(Spin);
        Game.Wait(6);
        // The spin uses up the ticket.
        Assert.Equal(0, PlayerPrefs.GetInt("prefPropertyRoleNum"));
        string unlock = PlayerPrefs.GetString("prefRoleUnlock");
        Assert.Equal(2, unlock.Count(c => c == '1'));
        // Only index 0 was unlocked before, so exactly one new '1' appears and the last '1' is the
        // role won.
        int won = unlock.LastIndexOf('1');
        Assert.Equal(won, Wheel._nowRoleIndex);
        Assert.Equal(_LanguageHandle._GetRoleNameText(won + 1), Game.Text(Reveal + "UI/_txt_Name"));

        Game.Click(Reveal + "UI/_btn_Share");
        Game.Wait(0.5f);
        Assert.Equal("角色" + (won + 1), Game.Find("TipUI/Tip/ShareTip/_panel_role/Panel/Table").GetComponent<UnityEngine.UI.Image>().sprite.name);
        // Printed captures the output written during the action. Sharing is checked by the printed
        // file name and by the file left in persistentDataPath.
        Assert.Contains("share.png", Game.Printed(() =>
        {
            Game.Click("TipUI/Tip/ShareTip/_btn_Share");
            Game.Wait(0.1f);
        }));
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "share.png")));

        // Confirm closes the reveal and leaves the wheel on the won role, with the locks down from
        // three to two.
        Game.Click(Reveal + "UI/_btn_Confirm");
        Game.Wait(0.5f);
        Assert.False(Game.Shown(Reveal + "UI/_btn_Confirm"));
        Assert.Equal(_LanguageHandle._GetRoleNameText(won + 1), Game.Text(Name));
        Assert.Equal(2, Locks);
    }

    [Fact]
    public void WithoutTicketsASpinAsksAGuestToLogInAndPaysCoins()
    {
        OpenWheel("1000");
        // As a guest the spin first asks to log in, and Negative declines without any charge.
        CalvoRoHandle.SetUserType(UserType.Guest);
        Game.Click(Spin);
        Game.Wait(0.5f);
        Assert.Equal("Log in to pay with coins?", Game.Text("TipUI/Tip/_2btn_DialogTip/Content/Title"));
        Game.Click("TipUI/Tip/_2btn_DialogTip/BTN/Negative");

        CalvoRoHandle.SetUserType(UserType.Account);
        // The next credit request fails, so a retry prompt appears. Positive retries, the wallet
        // then has too few coins, and the unlock string is left unchanged.
        CalvoRoHandle.FailNextCredit(500);
        Game.Click(Spin);
        Game.Wait(0.5f);
        Assert.Equal("Network error. Try again?", Game.Text("TipUI/Tip/_2btn_DialogTip/Content/Title"));
        Game.Click("TipUI/Tip/_2btn_DialogTip/BTN/Positive");
        Game.Wait(1);
        Assert.Equal("Not enough coins.", Game.Text("TipUI/Tip/DialogTip/Content/Title"));
        Game.Click("TipUI/Tip/DialogTip/BTN/Negative");
        Assert.Equal("1000", PlayerPrefs.GetString("prefRoleUnlock"));

        // With 60 coins the spin goes through and costs 50, leaving 10.
        CalvoRoHandle.SetWallet(60);
        Game.Wait(0.5f);
        Game.Click(Spin);
        Game.Wait(6);
        Assert.Equal(10, CalvoRoHandle.GetCurrentCredit());
        Assert.Equal(2, PlayerPrefs.GetString("prefRoleUnlock").Count(c => c == '1'));
    }

    [Fact]
    public void WithEveryRoleUnlockedTheSpinIsFreeAndUnlocksNothing()
    {
        // All roles are unlocked and a ticket is stored.
        OpenWheel("1111", ("prefPropertyRoleNum", 1));
        CalvoRoHandle.SetWallet(60);
        Assert.False(Game.Shown(List + "/内环/UI/_txt_Num"));
        Game.Click(Spin);
        Game.Wait(6);
        // The spin keeps both the ticket and the coins and shows no reveal; the name simply
        // follows wherever the wheel stopped.
        Assert.Equal(1, PlayerPrefs.GetInt("prefPropertyRoleNum"));
        Assert.Equal(60, CalvoRoHandle.GetCurrentCredit());
        Assert.False(Game.Shown(Reveal + "UI/_btn_Confirm"));
        Assert.Equal(_LanguageHandle._GetRoleNameText(Wheel._nowRoleIndex + 1), Game.Text(Name));
    }

    [Fact]
    public void ChoosingSavesAnUnlockedRoleAndHomeShowsIt()
    {
        // No index is saved, so the wheel opens on role 0, and -400 wraps back to Moon at index 2.
        OpenWheel("1010");
        Drag(-400);
        Assert.Equal("Moon", Game.Text(Name));
        Game.Click("UI/Role/_btn_Choose");
        Game.Wait(0.5f);
        // Choosing saves index 2, closes the wheel and shows Role3 on the home button.
        Assert.Equal(2, PlayerPrefs.GetInt("prefRoleNowIndex"));
        Assert.False(Game.Shown(List));
        Assert.True(Game.Shown("UI/Home/UI1/_btn_Role/Table/Role3"));

        Game.Click("UI/Home/UI1/_btn_Role");
        Game.Wait(0.6f);
        // A drag of 200 lands on locked role 3. Choosing it leaves both the saved index and the
        // home sprite at 2.
        Drag(200);
        Game.Click("UI/Role/_btn_Choose");
        Game.Wait(0.5f);
        Assert.Equal(2, PlayerPrefs.GetInt("prefRoleNowIndex"));
        Assert.True(Game.Shown("UI/Home/UI1/_btn_Role/Table/Role3"));
    }

    [Fact]
    public void TheSpinLandsOnTheAskedRoleFromAnyStart()
    {
        OpenWheel("1111");
        // Covers every start and target pair, equal ones included.
        for (int from = 0; from < 4; from++)
            for (int to = 0; to < 4; to++)
            {
                Wheel.InitValue(from);
                int landed = -1;
                // The callback records the index the spin reports when it ends; the 8 s wait
                // covers the longest spin.
                Wheel._PlayAnim_Spin(to, i => landed = i);
                Game.Wait(8);
                Assert.Equal(to, landed);
                Assert.Equal(to, Wheel._nowRoleIndex);
            }
    }
}
