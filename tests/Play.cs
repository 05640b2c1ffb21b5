using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// a player at the example: each test with its own persistentDataPath and a new run's PlayerPrefs
public abstract class Play : IDisposable
{
    /// <summary>
    /// Each test gets its own data folder. Dispose deletes it with its contents.
    /// </summary>
    protected readonly string data = Directory.CreateTempSubdirectory("gamedj").FullName;

    protected Play()
    {
        // PlayerPrefs are shared static state, so they are cleared for each test, and tests never
        // run in parallel.
        PlayerPrefs.DeleteAll();
        Console.SetOut(TextWriter.Null);
    }

    public void Dispose()
    {
        Directory.Delete(data, true);
    }

    protected void Start(string scene)
    {
        Program.Start(scene, data);
    }

    protected static void Run(params string[] commands)
    {
        foreach (var command in commands)
            Program.Run(command);
    }

    protected static string Scene
    {
        get { return Engine.scene; }
    }

    protected static bool Shown(string name)
    {
        // GameObject.Find only finds active objects, so a hidden object counts as not shown.
        return GameObject.Find(name) != null;
    }

    protected static string Sprite(string name)
    {
        return GameObject.Find(name).GetComponent<UnityEngine.UI.Image>().sprite.name;
    }

    protected static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text;
    }

    // the Game scene with its four songs, past the countdown
    protected BeatManager StartGame(string songs = "neon_drive@skyline@bass_rain@pulse")
    {
        PlayerPrefs.SetInt("level", 2);
        PlayerPrefs.SetString("SONG", songs);
        Start("Game");
        // 4.1 s gets past the countdown. Deck one is playing by then.
        Run("wait 4.1");
        return BeatManager.instance;
    }

    // waits until a deck's song reaches that time
    protected static void At(int deck, float time)
    {
        var audio = BeatManager.instance.audiosources[deck];
        // Song time runs at the deck's pitch. At pitch 1.0159, two seconds of song take about 1.97
        // s.
        Run("wait " + ((time - audio.time) / audio.pitch).ToString(CultureInfo.InvariantCulture));
    }

    // the first mix, as a player makes it: deck 2 in at its mix start, synced, deck 1 out after its mix end
    protected static void FirstMix()
    {
        At(0, 16);
        // Skyline goes from 126 to 128 BPM to sync with deck one.
        Run("BeatManager.playTrack 1", "BeatManager.changeBpmTrack2 2", "BeatManager.changeTrack2Volume 1");
        // 0.2 s past the mix end at 24 s.
        At(0, 24.2f);
        Run("BeatManager.changeTrack1Volume 0");
    }

    // after the CD change on deck 1, the second mix, back to deck 1
    protected static void SecondMix()
    {
        At(1, 14);
        Run("BeatManager.playTrack 0", "BeatManager.changeTrack1Volume 1");
        At(1, 22.2f);
        Run("BeatManager.changeTrack2Volume 0");
    }
}
