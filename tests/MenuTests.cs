/*
 * Drives the menu, tutorial, level and group screens through Play's Start and Run commands, then
 * checks which scene each input opens and what it stores in PlayerPrefs. Each test starts a scene
 * by name and feeds it clicks, keys, waits and method calls as text commands. It then reads the
 * current scene, shown objects, texts and sprites. PlayerPrefs are emptied when each test instance
 * is built, but within one test they persist across Start calls, and the first test relies on
 * that.
 */
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void PlayOpensTheTutorialUntilItWasFinishedOnce()
    {
        // "learn" is unset after the reset, so the click at 960 600 leads to the tutorial.
        Start("Menu");
        Run("click 960 600");
        Assert.Equal("learn", Scene);

        // Setting "learn" to 1 marks the tutorial as done, so the same click now opens level
        // choice.
        PlayerPrefs.SetInt("learn", 1);
        Start("Menu");
        Run("click 960 600");
        Assert.Equal("Select_level", Scene);

        Start("Menu");
        // With a RightCommand key input before the click, the tutorial opens again even though
        // "learn" is still 1.
        Run("key RightCommand", "click 960 600");
        Assert.Equal("learn", Scene);
    }

    [Fact]
    public void EachHitAreaOpensItsSceneAndAClickOutsideDoesNothing()
    {
        Start("Menu");
        // A click at 100 100 hits no area, so the scene stays Menu and the next click needs no new
        // Start.
        Run("click 100 100");
        Assert.Equal("Menu", Scene);
        Run("click 960 480");
        Assert.Equal("learn", Scene);
        // Start again because the previous click left Menu.
        Start("Menu");
        Run("click 960 360");
        Assert.Equal("Ranking_Select_Level", Scene);
    }

    /// <summary>
    /// Six skip touches, each after a 0.1 s wait, are enough for the dialog to be gone when the
    /// tutorial test checks right after.
    /// </summary>
    static void SkipDialog()
    {
        for (int i = 0; i < 6; i++)
            Run("wait 0.1", "learnManager.touchskip");
    }

    /// <summary>
    /// Each tap waits the beat, 0.46875 s by default, then touches the tempo area; another beat
    /// lets a test tap early or late.
    /// </summary>
    static void Taps(int count, string beat = "0.46875")
    {
        for (int i = 0; i < count; i++)
            Run("wait " + beat, "learnManager.touchtempo");
    }

    [Fact]
    public void TutorialTypesTheDialogThenTapsTheTempoThenPagesTheLessons()
    {
        Start("learn");
        Run("wait 0.2");
        Assert.StartsWith(Text("dialog"), "Hi, I am");
        Assert.NotEqual("Hi, I am DJ Bot.", Text("dialog"));
        SkipDialog();
        Assert.False(Shown("dialog"));
        Assert.True(GameObject.Find("metronome").GetComponent<AudioSource>().isPlaying);

        // Ten taps on the beat close the tempo part and show the first lesson sprite.
        Taps(10);
        Assert.False(Shown("tempo"));
        Assert.Equal("lesson decks", Sprite("lesson"));
        // Two nextlearn calls page from "lesson decks" to "lesson mix". A third returns to Menu
        // and stores "learn" as 1.
        Run("learnManager.nextlearn", "learnManager.nextlearn");
        Assert.Equal("lesson mix", Sprite("lesson"));
        Run("learnManager.nextlearn");
        Assert.Equal("Menu", Scene);
        Assert.Equal(1, PlayerPrefs.GetInt("learn"));
    }

    [Fact]
    public void ATapOutsideTheBeatWindowShowsBadAndStartsTheCountAgain()
    {
        Start("learn");
        SkipDialog();
        Taps(9);
        // The tenth tap comes 0.6 s after the last, outside the window, so "bad" shows and "good"
        // is hidden.
        Taps(1, "0.6");
        Assert.True(Shown("bad"));
        Assert.False(Shown("good"));
        // A tap after 0.38 s is accepted and "good" reads 1, so the earlier nine no longer count
        // and no lesson shows.
        Taps(1, "0.38");
        Assert.Equal("1", Text("good"));
        Assert.False(Shown("lesson"));
    }

    [Fact]
    public void LevelChoiceStoresTheLevelAndOpensTheGroupChoice()
    {
        Start("Select_level");
        Run("levelselect.callH");
        Assert.Equal(3, PlayerPrefs.GetInt("level"));
        Assert.Equal("Select_Group", Scene);

        Start("Ranking_Select_Level");
        // The same levelselect calls lead to the ranking group scene when run from the ranking
        // level scene; callE stores 1 where callH stored 3.
        Run("levelselect.callE");
        Assert.Equal(1, PlayerPrefs.GetInt("level"));
        Assert.Equal("Ranking_Select_Group", Scene);
    }

    [Fact]
    public void GroupChoiceTurnsTheCarouselAndOpensTheGroupsSongsOrRanking()
    {
        Start("Select_Group");
        // goright then showleft set the Animator speed to -1 and leave "ELECTRO HOUSE" as the
        // third child; stopbeforeleft sets the speed back to 0.
        Run("Group_Animation.goright", "Group_Animation.showleft");
        var groups = GameObject.Find("groups");
        Assert.Equal(-1, groups.GetComponent<Animator>().GetFloat("speed"));
        Assert.Equal("ELECTRO HOUSE", groups.transform.GetChild(2).gameObject.name);
        Run("Group_Animation.stopbeforeleft");
        Assert.Equal(0, groups.GetComponent<Animator>().GetFloat("speed"));
        Run("Select_Group_Manager.selectTP");
        Assert.Equal("ELECTRO Trap", Scene);

        // In the ranking group scene a group choice opens that group's ranking scene instead of
        // its songs.
        Start("Ranking_Select_Group");
        Run("Select_Group_Manager.selectBR");
        Assert.Equal("Ranking BigRoom", Scene);
    }
}
