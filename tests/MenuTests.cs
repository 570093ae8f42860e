/*
 * Checks the menu's skin picker, the skin unlock goals, login-day counting, level badges and the
 * exp curve. The inputs are PlayerPrefs values the game reads at boot or when the picker opens.
 * Tests seed PlayerPrefs before Boot, then inspect UI found by name or through the WinPanel's
 * UiMenuPanel child. Where a test boots twice, EngineLoop.Reset comes first so the second Boot
 * builds a fresh scene over the saved prefs.
 */
using System;
using System.Globalization;
using System.Linq;
using BlackHole;
using KEngine.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Skin entries are children of ItemGrid, named by skin index.
    /// </summary>
    private static Transform Item(string name) => Find<Transform>("ItemGrid").Find(name);

    private static UiMenuPanel Menu => PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>();

    [Fact]
    public void SkinPickerCentresTipsAndKeepsLockedSkinsOut()
    {
        // LoginData set to today means boot counts no new day, so LoginCount stays at 1 and skin 7
        // stays locked.
        PlayerPrefs.SetInt("LoginData", DateTime.Now.Day);
        PlayerPrefs.SetInt("LoginCount", 1);
        Boot();
        // Opening the picker hides the active panel and the hole preview.
        Assert.True(Host.Click("Btn_Skin"));
        Assert.Null(Find<Transform>("Obj_ActivePanel"));
        Assert.Null(Find<BasePlayer>("HoleShow"));
        Host.Wait(0.6f);

        // A drag that stops near skin 7 centres it; 7 is locked until a second day of play.
        Host.Drag("ScrollView", -1350);
        Host.Wait(1.2f);
        // The centred item sits at x 0, compared with zero decimal places.
        Assert.Equal(0, Item("7").position.x, 0);
        Assert.True(Item("7").Find("DuiImage").gameObject.activeSelf);
        Assert.False(Item("6").Find("DuiImage").gameObject.activeSelf);
        // A black hole colour marks a locked skin.
        Assert.Equal(Color.black, Item("7").Find("HoleColorImage").GetComponent<Image>().color);
        Assert.NotNull(Find<Image>("GreyImage"));
        Assert.Equal("Play on 2 days", Text("Lab_Content"));
        // Sure on a locked skin keeps CurSkin at 0 and leaves the picker open.
        Host.Click("Btn_Sure");
        Assert.Equal(0, PlayerPrefs.GetInt("CurSkin"));
        Assert.NotNull(Find<Transform>("ScrollView"));

        Host.Drag("ScrollView", -200);
        Host.Wait(1.2f);
        // The progress line shows the current count, here LoginCount 1.
        Assert.Equal("<color=#00A86B>Current: 1  </color>", Text("Lab_CurProgress"));
        // The tips box follows the centred item horizontally.
        Assert.Equal(Item("8").position.x, Find<Text>("Lab_Content").transform.parent.position.x, 0);

        // Skin 5 has no goal: the tips go and it can be worn.
        Host.Drag("ScrollView", 600);
        Host.Wait(1.2f);
        Assert.Null(Find<Image>("GreyImage"));
        Assert.Null(Find<Text>("Lab_Content"));
        Host.Click("Btn_Sure");
        Assert.Equal(5, PlayerPrefs.GetInt("CurSkin"));
        Assert.Null(Find<Transform>("ScrollView"));
        Assert.NotNull(Find<Transform>("Obj_ActivePanel"));
        Assert.Equal(new Color(1, 105 / 255f, 180 / 255f), Find<BasePlayer>("HoleShow").SkinColor);

        // Btn_X closes the picker without changing the chosen skin.
        Host.Click("Btn_Skin");
        Host.Click("Btn_X");
        Assert.Null(Find<Transform>("ScrollView"));
        Assert.Equal(5, PlayerPrefs.GetInt("CurSkin"));
    }

    [Fact]
    public void SkinsUnlockAtTheirGoals()
    {
        // Keeps boot from counting a new day, so LoginCount stays at the value each phase sets.
        PlayerPrefs.SetInt("LoginData", DateTime.Now.Day);
        (string key, int below, int at)[] goals =
        {
            ("LoginCount", 1, 7), ("PlayerLevel", 5, 16), ("MaxScore", 1499, 1500), ("Skin12", 74, 75),
            ("Skin13", 39, 40), ("Skin14", 59, 60), ("Skin15", 14, 15), ("Skin16", 9, 10)
        };
        // Each counter is set one short of its goal, so skins 7 to 16 start locked.
        foreach (var goal in goals) PlayerPrefs.SetInt(goal.key, goal.below);
        Boot();
        Host.Click("Btn_Skin");
        Color ItemColor(int skin) => Item(skin.ToString()).Find("HoleColorImage").GetComponent<Image>().color;
        // Skins 0 to 6 have no goal and are always white.
        Assert.All(Enumerable.Range(0, 7), skin => Assert.Equal(Color.white, ItemColor(skin)));
        Assert.All(Enumerable.Range(7, 10), skin => Assert.Equal(Color.black, ItemColor(skin)));

        Host.Click("Btn_X");
        // Unlocks are only read when the picker opens, hence the close and reopen around each
        // change.
        foreach (var goal in goals) PlayerPrefs.SetInt(goal.key, goal.at);
        Host.Click("Btn_Skin");
        Assert.All(Enumerable.Range(7, 10), skin => Assert.Equal(Color.white, ItemColor(skin)));

        // Skin 9 wants level 6, skin 8 seven days: between the two goals only 7 and 9 open.
        Host.Click("Btn_X");
        PlayerPrefs.SetInt("LoginCount", 2);
        PlayerPrefs.SetInt("PlayerLevel", 6);
        Host.Click("Btn_Skin");
        // Skins 8 and 10 close again; 11 to 16 keep their met goals.
        Assert.Equal(new[] { 7, 9, 11, 12, 13, 14, 15, 16 }, Enumerable.Range(7, 10).Where(s => ItemColor(s) == Color.white));
    }

    [Fact]
    public void EachNewDayOfPlayCountsALogin()
    {
        var today = DateTime.Now.Day;
        // today % 28 + 1 always differs from today: day 15 gives 16, 28 gives 1, and 31 gives 4.
        PlayerPrefs.SetInt("LoginData", today % 28 + 1);
        PlayerPrefs.SetInt("LoginCount", 1);
        Boot();
        Assert.Equal(2, PlayerPrefs.GetInt("LoginCount"));
        Assert.Equal(today, PlayerPrefs.GetInt("LoginData"));

        // A second boot on the same day leaves the count at 2.
        EngineLoop.Reset();
        Boot();
        Assert.Equal(2, PlayerPrefs.GetInt("LoginCount"));

        // A device whose dates are written with dots counts the day the same way.
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        PlayerPrefs.SetInt("LoginData", today % 28 + 1);
        EngineLoop.Reset();
        Boot();
        // The culture is restored before the assertions, so a failure cannot leave de-DE set for
        // later tests.
        CultureInfo.CurrentCulture = culture;
        Assert.Equal(3, PlayerPrefs.GetInt("LoginCount"));
        Assert.Equal(today, PlayerPrefs.GetInt("LoginData"));
    }

    [Theory]
    [InlineData(6, "2", 3)]
    [InlineData(7, "3", 1)]
    public void LevelsMapToBadgesAndStars(int level, string badge, int stars)
    {
        Boot();
        // Exp 10 of 40 puts the bar at 0.25.
        Menu.UpdatePlayerInfo(level, 10, 40);
        var badges = Menu.TrBedge;
        // Exactly one of the five badges is active, and it is the expected one.
        Assert.Equal(new[] { badge }, Enumerable.Range(0, 5).Select(badges.GetChild).Where(b => b.gameObject.activeSelf).Select(b => b.name));
        var shown = badges.Find(badge);
        Assert.Equal(stars, Enumerable.Range(0, shown.childCount).Count(i => shown.GetChild(i).gameObject.activeSelf));
        Assert.Equal(0.25f, Menu.ExpSlider.value);

        // Past level 21 the badge and the bar stay as they are.
        Menu.UpdatePlayerInfo(22, 30, 40);
        Assert.True(shown.gameObject.activeSelf);
        Assert.Equal(0.25f, Menu.ExpSlider.value);
    }

    [Fact]
    public void ExpRaisesOneLevelAtATimeAndCarriesTheRest()
    {
        // An old comma-separated save gives the level once and is cleared.
        PlayerPrefs.SetString("UserLevel", "1,0");
        PlayerPrefs.SetInt("PlayerCurExp", 90);
        Boot();
        // The old value gives level 1 and the key is emptied, so the next boot does not read it
        // again.
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerLevel"));
        Assert.Equal("", PlayerPrefs.GetString("UserLevel"));

        // 90 + 250 = 340; level 1 takes 100 of it, leaving 240 at level 2, whose threshold is 150.
        // Only one level is gained per call, so the bar reads 240/150.
        Menu.Mediator.AddExp(250);
        Assert.Equal(2, PlayerPrefs.GetInt("PlayerLevel"));
        Assert.Equal(240, PlayerPrefs.GetInt("PlayerCurExp"));
        Assert.Equal(240f / 150, Menu.ExpSlider.value, 3);
        // A call with no exp still checks the threshold: 240 − 150 leaves 90 at level 3.
        Menu.Mediator.AddExp(0);
        Assert.Equal(3, PlayerPrefs.GetInt("PlayerLevel"));
        Assert.Equal(90, PlayerPrefs.GetInt("PlayerCurExp"));

        // Past the last row the last threshold stays.
        EngineLoop.Reset();
        PlayerPrefs.SetInt("PlayerLevel", 22);
        PlayerPrefs.SetInt("PlayerCurExp", 0);
        Boot();
        // 2500 − 1200 leaves 1300 at level 23, one level up as before.
        Menu.Mediator.AddExp(2500);
        Assert.Equal(23, PlayerPrefs.GetInt("PlayerLevel"));
        Assert.Equal(1300, PlayerPrefs.GetInt("PlayerCurExp"));
        Assert.Equal(1200, Menu.Mediator.UpLevelNeedExp);

        // Started again at that level, the threshold is the same.
        EngineLoop.Reset();
        PlayerPrefs.SetInt("PlayerCurExp", 0);
        Boot();
        // With 0 exp, level 23 stays and the threshold is still 1200.
        Menu.Mediator.AddExp(0);
        Assert.Equal(23, PlayerPrefs.GetInt("PlayerLevel"));
        Assert.Equal(1200, Menu.Mediator.UpLevelNeedExp);
    }
}
