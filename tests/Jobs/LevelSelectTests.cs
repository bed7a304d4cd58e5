/*
 * Builds a start screen with four level buttons for scenes 3 to 6. Each button has a launcher,
 * three medal renderers, new and got icons, and a lock button over it. The screen also has the
 * locked-message, store and background menus. Tests read medals from the renderers and the lock
 * from each button's UIElement state, then tap buttons and follow CurrentMenu. The chapter test
 * switches objects inactive and active to make them refresh.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 6: the level select menu shows each level's medals and lock (LevelSelectButtons, LevelLauncher,
/// ChapterUnlock); a level button launches its scene behind the loading menu (EndScreenSceneTransition →
/// MissionControl); a locked level shows LevelLock's message, whose confirm button goes to the store.</summary>
public class LevelSelectTests : MenusWorld
{
    /// <summary>
    /// Build indices of the buttons; LevelButton names each object from them, for example b5,
    /// lock5, b5m0 to b5m2, b5new and b5got.
    /// </summary>
    static readonly int[] Levels = { 3, 4, 5, 6 };

    /// <summary>A level button: its launcher, medals (three) and got/not-got icons, and a lock button over it.</summary>
    static string LevelButton(int level)
    {
        // The lock button sits under the level button and calls that button's
        // LevelLauncher.PressedLocked; MedalDisplay gets the three medal renderers in order, then
        // the new and got icons.
        string b = "b" + level, l = "lock" + level;
        return string.Join(",\n", new[] {
            Button(b, "levels", Call(b, "LevelLauncher", "LaunchLevel"),
                Comp("LevelLauncher", "\"uiElement\": " + Ref(b) + ", \"lockedUIElement\": " + Ref(l)),
                Comp("MedalDisplay", "\"medalRenderers\": " + Refs(b + "m0", b + "m1", b + "m2") + ", \"levelicons\": " + Refs(b + "new", b + "got"))),
            Button(l, b, Call(b, "LevelLauncher", "PressedLocked")) }
            .Concat(new[] { "m0", "m1", "m2", "new", "got" }.Select(part => Obj(b + part, b, Comp("MeshRenderer")))));
    }

    static string StartScreen(params string[] extra)
    {
        // LevelSelectButtons gets the store menu as both its main and unlock store; extra objects
        // are appended after the fixed ones.
        return SceneJson(new[] {
            Managers("levels", "locked", "store", "background"),
            Menu("levels", "ui", Comp("LevelSelectButtons", "\"GOlevelButtons\": " + Refs(Levels.Select(l => "b" + l).ToArray())
                + ", \"lockedMessage\": " + Ref("locked") + ", \"storeMainMenu\": " + Ref("store") + ", \"storeUnlockMenu\": " + Ref("store")
                + ", \"startScreenBackgroundMenu\": " + Ref("background"))) }
            .Concat(Levels.Select(LevelButton))
            .Concat(new[] {
                Menu("locked", "ui", Comp("LevelLock", "\"tipString\": " + Ref("tip")), Comp("MessageCallback")),
                Obj("tip", "locked", Comp("TextMesh")),
                Button("confirm", "locked", Call("locked", "MessageCallback", "Confirm")),
                Menu("store", "ui", Comp("StoreMenu", "\"storeMenu\": " + Ref("store"))),
                Menu("background", "ui") })
            .Concat(extra).ToArray());
    }

    public LevelSelectTests()
    {
        MissingClassesTests.MakeLevelData(51, 16);
        // Saved medals are read from keys of the form Level{n}Medals.
        PlayerPrefs.SetInt("Level3Medals", 2);
        PlayerPrefs.SetInt("Level4Medals", 1);     // with three medals in the chapter, level 5 opens; level 6 waits for level 5's
    }

    /// <summary>
    /// Counts lit medal renderers: level 3, with 2 saved, shows 2, and levels 5 and 6, with none
    /// saved, show 0.
    /// </summary>
    static int MedalsShown(int level) { return Enumerable.Range(0, 3).Count(i => GameObject.Find("b" + level + "m" + i).GetComponent<Renderer>().enabled); }

    /// <summary>
    /// A locked level's button is in the Disabled state.
    /// </summary>
    static bool Locked(int level) { return GameObject.Find("b" + level).GetComponent<UIElement>().State == UIElement.UIElementState.Disabled; }

    [Fact]
    public void ALevelButtonShowsItsMedalsAndLaunchesItsSceneBehindTheLoadingMenu()
    {
        Scene("Level02_IntroduceShooting2");
        Load("StartScreen", StartScreen());
        Assert.Equal(new[] { 2, 1, 0, 0 }, Levels.Select(MedalsShown));
        Assert.True(GameObject.Find("b3got").GetComponent<Renderer>().enabled);
        Assert.True(GameObject.Find("b5new").GetComponent<Renderer>().enabled);
        Assert.Equal(new[] { false, false, false, true }, Levels.Select(Locked));

        // Tapping an open level's button loads its build index and brings up the loading menu.
        Tap("b5");
        Assert.Equal(5, Application.loadedLevel);
        Assert.Equal("loading", CurrentMenu());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ALockedLevelTellsTheMedalsItNeedsAndConfirmingGoesToTheStore()
    {
        Load("StartScreen", StartScreen());
        Tap("lock6");
        Assert.Equal("locked", CurrentMenu());
        // Chapter 1's table is indexed by the level less 3: level 6 gives index 3.
        Assert.Contains("并且" + NewDate.Chapter1NeedMedal[3] + "颗奖章", GameObject.Find("tip").GetComponent<TextMesh>().text);
        Tap("confirm");
        Assert.Equal("store", CurrentMenu());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AChapterOpensOnceTheLastLevelBeforeItHasMedalsAndItsLockedLevelsTellThatChaptersMedals()
    {
        Load("StartScreen", StartScreen(
            Obj("map", null, Comp("ChapterUnlock", "\"chapterIndex\": 1, \"lockedUIElement\": " + Ref("chapterLock") + ", \"LevelSelect\": " + Ref("levels"))),
            Obj("chapterLock", "map", Comp("UIElement"))));
        GameObject map = GameObject.Find("map"), locked = UIMenuManager.GetInstance().GetMenu("locked").gameObject;
        UIElement chapterLock = GameObject.Find("chapterLock").GetComponent<UIElement>();
        // Sets the selected level and switches the locked menu off and on so LevelLock rebuilds
        // its tip for that level.
        string Tell(int level)
        {
            LevelLock.SelectedLevel = level;
            locked.SetActive(false);
            locked.SetActive(true);
            return locked.GetComponent<LevelLock>().tipString.text;
        }
        // The chapter's lock element reaches Disabled only once level 18 has medals; the map is
        // switched off and on below to re-check this.
        Assert.NotEqual(UIElement.UIElementState.Disabled, chapterLock.State);
        Assert.Equal("未通关上一章节", Tell(20));               // the chapter before is not cleared

        PlayerPrefs.SetInt("Level18Medals", 1);                 // the last level of chapter 1
        map.SetActive(false);
        map.SetActive(true);
        Engine.Frame();
        Assert.Equal(UIElement.UIElementState.Disabled, chapterLock.State);
        Assert.Contains("并且" + NewDate.Chapter2NeedMedal[2] + "颗奖章", Tell(21));
        // Chapter 2's table is indexed by the level less 19: level 21 gives 2 and level 34 gives
        // 15, while level 35 belongs to the next chapter, whose previous chapter is not cleared.
        Assert.Contains("并且" + NewDate.Chapter2NeedMedal[15] + "颗奖章", Tell(34));   // chapter 2's last level
        Assert.Equal("未通关上一章节", Tell(35));
        Assert.Empty(Engine.Errors);
    }
}
