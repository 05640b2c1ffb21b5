/*
 * Checks that a game played to the end is scored in the Result scene and that a typed name is
 * saved to GameDJ.db in the test's data folder. It also checks that the Result top five and the
 * song-set ranking board read those rows back. Saved seeds the database before a scene starts, and
 * Rows reads the board's texts in display order. Song sets are saved as names joined by '#', while
 * StartGame passes them joined by '@'.
 */
using System;
using System.IO;
using System.Linq;
using SQLite;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RankingTests : Play
{
    /// <summary>
    /// StartGame's default songs, in the same order, as they are saved in SONG_ID.
    /// </summary>
    const string House = "neon_drive#skyline#bass_rain#pulse";

    // the shipped GameDJ.db, with rows already saved
    void Saved(params (string songs, string name, int score, string mode)[] rows)
    {
        // The copy lives in the per-test data folder, so its rows are deleted at Dispose;
        // File.Copy throws if the file exists, so Saved runs at most once per test.
        string db = Path.Combine(data, "GameDJ.db");
        File.Copy(Path.Combine(AppContext.BaseDirectory, "Assets", "StreamingAssets", "GameDJ.db"), db);
        using (var connection = new SQLiteConnection(db))
            foreach (var row in rows)
                connection.Insert(new ranking { song_id = row.songs, name = row.name, score = row.score, mode = row.mode, playtime = "2026-12-01 20:00:00" });
    }

    static string[] Rows(string field)
    {
        // A field of "name" reads textname; any other value reads textscore.
        return Song_Ranking_Manager.instance.Ranks.Select(r => (field == "name" ? r.textname : r.textscore).text).ToArray();
    }

    [Fact]
    public void AGamePlayedToTheEndIsScoredAndTheNameTypedIsSavedAndShown()
    {
        StartGame();
        FirstMix();
        Run("Cdchangecontroller.shownextcd 0", "Cdchangecontroller.changecd 0");
        SecondMix();
        Run("Cdchangecontroller.shownextcd 1", "Cdchangecontroller.changecd 1");
        At(0, 18);
        // Third mix: deck 2 comes in at deck 1's 18 s with a bpm change of -2, and deck 1 goes out
        // at 26.2 s.
        Run("BeatManager.playTrack 1", "BeatManager.changeBpmTrack2 -2", "BeatManager.changeTrack2Volume 1");
        At(0, 26.2f);
        Run("BeatManager.changeTrack1Volume 0");
        At(1, 32.1f);
        // Once deck 2 reaches 32.1 s, Finish shows and SONG_ID holds the songs joined by '#'; 3.2
        // s later Result opens.
        Assert.True(Shown("Finish"));
        Assert.Equal(House, PlayerPrefs.GetString("SONG_ID"));
        Run("wait 3.2");
        Assert.Equal("Result", Scene);
        Assert.True(PlayerPrefs.GetFloat("SCORE") > 100);
        Assert.Equal(PlayerPrefs.GetFloat("SCORE").ToString("#"), Text("score"));

        Run("type Inputname Ann", "ResultManager.insertName");
        Assert.Equal("Ann", Text("rank 1 name"));
        Assert.Equal(((int)PlayerPrefs.GetFloat("SCORE")).ToString(), Text("rank 1 score"));
        Assert.False(Shown("name panel"));
        // The click at 960 360 opens the ranking level screen, and callN with selectEH reach the
        // ELECTRO HOUSE board, which lists only the saved row.
        Run("ResultManager.calldone", "click 960 360", "levelselect.callN", "Select_Group_Manager.selectEH");
        Assert.Equal("Ranking ELECTRO HOUSE", Scene);
        Assert.Equal(new[] { "Ann" }, Rows("name"));
    }

    [Fact]
    public void TheResultShowsTheTopFiveOfThatSongSetBestFirst()
    {
        // Gu's 999 belongs to another song set and is left out, so Ann's 200 ranks third and Fa's
        // 5 drops below the top five.
        Saved((House, "Bo", 50, "EASY"), (House, "Cy", 400, "HARD"), (House, "Di", 300, "EASY"), (House, "Ed", 10, "EASY"),
            (House, "Fa", 5, "EASY"), ("anthem#bass_rain#neon_drive#skyline", "Gu", 999, "EASY"));
        PlayerPrefs.SetFloat("SCORE", 200);
        PlayerPrefs.SetString("SONG_ID", House);
        PlayerPrefs.SetInt("level", 1);
        Start("Result");
        Run("type Inputname Ann", "ResultManager.insertName");
        var rows = ResultManager.instance.rankui;
        Assert.Equal(new[] { "Cy", "Di", "Ann", "Bo", "Ed" }, rows.Select(r => r.textname.text));
        // Ann's row is saved with mode "EASY" while level is 1.
        Assert.Equal("EASY", new SQLiteConnection(Path.Combine(data, "GameDJ.db")).Table<ranking>().Where(r => r.name == "Ann").First().mode);
    }

    [Fact]
    public void TheBoardListsThatSongSetAndLevelBestFirstAndTintsTheNameSearchedInAnyCase()
    {
        // With level 2 the board shows only House rows of mode NOMAL, so Cy's HARD row and Di's
        // other set are left out.
        Saved((House, "Bo", 300, "NOMAL"), (House, "Ann", 500, "NOMAL"), (House, "Cy", 900, "HARD"),
            ("skyline#pulse#anthem#neon_drive", "Di", 800, "NOMAL"));
        PlayerPrefs.SetInt("level", 2);
        Start("Ranking ELECTRO HOUSE");
        Assert.Equal(new[] { "Ann", "Bo" }, Rows("name"));
        Assert.Equal(new[] { "500", "300" }, Rows("score"));

        // Typing "aNN" tints Ann's row with searchTintColor despite the case, and Bo's row stays
        // white.
        Run("type Inputname aNN");
        var tints = Song_Ranking_Manager.instance.Ranks.Select(r => r.GetComponent<Image>().color).ToArray();
        Assert.Equal(new[] { Song_Ranking_Manager.instance.searchTintColor, Color.white }, tints);
        Run("Song_Ranking_Manager.callclose");
        Assert.Equal("Menu", Scene);
    }
}
