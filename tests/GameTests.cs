/*
 * Drives the game with xUnit through the same commands that Program.Run accepts. Each test starts
 * a scene, issues commands or calls scripts directly, then checks shown objects, texts, sprites,
 * PlayerPrefs and the scripts' singleton state.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests : Play
{
    [Fact]
    public void SongChoiceTogglesUpToFourSongsFillsTheSlotsAndPlays()
    {
        Start("ELECTRO HOUSE");
        var songs = Selectsongmanager.instance.songs;
        Assert.Equal(new[] { "Anthem", "Bass Rain", "Neon Drive", "Pulse", "Skyline" }, songs.Select(s => s.name.text));
        Assert.Equal("126", songs[4].Bpm.text);
        // Clicks in the order Neon Drive, Skyline, Bass Rain, Pulse fill all four slots, so the
        // fifth click, on Anthem, selects nothing. Removing Bass Rain and adding it again moves it
        // to the end, which gives the saved order neon_drive@skyline@pulse@bass_rain.
        foreach (int i in new[] { 2, 4, 1, 3, 0 })
            songs[i].GetComponent<Button>().onClick.Invoke();
        Assert.False(songs[0].Select.gameObject.activeSelf);
        Assert.Equal("pulse", Selectsongmanager.instance.slots[3].cover.texture.name);
        Assert.True(Shown("play"));
        songs[1].GetComponent<Button>().onClick.Invoke();
        Assert.False(Shown("play"));
        Assert.False(Selectsongmanager.instance.slots[3].mask.activeSelf);
        songs[1].GetComponent<Button>().onClick.Invoke();
        Run("Selectsongmanager.callplay");
        Assert.Equal("neon_drive@skyline@pulse@bass_rain", PlayerPrefs.GetString("SONG"));
        Assert.Equal("Game", Scene);
    }

    [Fact]
    public void TheMixCountsDownPlaysDeckOneAndScoresTheCrossfade()
    {
        PlayerPrefs.SetString("SONG", "neon_drive@skyline@bass_rain@pulse");
        Start("Game");
        // "3" is shown after 0.5 s. By 4.1 s the countdown has ended and deck 1 is playing.
        Run("wait 0.5");
        Assert.True(Shown("3"));
        Run("wait 3.6");
        var beat = BeatManager.instance;
        Assert.True(beat.audiosources[0].isPlaying);
        Assert.Equal("Aria Vale - Neon Drive", Text("track name 1"));
        Assert.Equal("no sync", Sprite("sync sign 1"));
        var wave = GameObject.Find("Wavedraw").transform;
        Assert.True(Enumerable.Range(0, wave.childCount).Select(i => wave.GetChild(i).GetComponent<LineRenderer>().GetPosition(1).y).Distinct().Count() > 2);

        FirstMix();
        Assert.Equal("perfect", Sprite("popup"));
        Assert.Equal("sync", Sprite("sync sign 2"));
        Assert.Equal("128", Text("bpm 2"));
        // Deck 2's 126 bpm song is matched to 128 bpm, so the expected pitch is 128 / 126 = 1 +
        // 2/126, about 1.0159.
        Assert.Equal(1 + 2 / 126f, beat.audiosources[1].pitch, 4);
        Assert.Equal("0:24", Text("track time 1"));
        float score = ScoreManager.instance.score;
        Run("wait 1");
        Assert.True(ScoreManager.instance.score > score + 100);

        // A channel value of 0.75 gives deck 2 a volume of 0.5, and 0.25 gives it full volume.
        Run("BeatManager.changeTrackChannel 0.75");
        Assert.Equal(0.5f, beat.audiosources[1].volume, 3);
        Run("BeatManager.changeTrackChannel 0.25");
        Assert.Equal(1, beat.audiosources[1].volume, 3);
        Run("BeatManager.forwardTrack 1");
        Assert.Equal(12, GameObject.Find("cd 2").transform.localEulerAngles.z, 3);
    }

    [Fact]
    public void ACdChangeOffersOnlyUnusedCdsAndScoresTheNextMix()
    {
        var beat = StartGame();
        FirstMix();
        // Only songs not yet played are offered, so with Neon Drive and Skyline used the choices
        // are Bass Rain and Pulse.
        Run("Cdchangecontroller.shownextcd 0");
        Assert.Equal("Bass Rain", Text("next cd name 1"));
        Assert.Equal("Pulse", Text("next cd name 2"));
        Run("Cdchangecontroller.changecd 0");
        Assert.False(Shown("next cd panel"));
        Assert.Equal("bass_rain", beat.audiosources[0].clip.name);
        Assert.Equal(14, beat.songtracks[0].current_mixstarttime);
        Assert.Equal(22, beat.songtracks[1].current_mixendtime);
        Assert.True(Shown("change cd 2"));

        SecondMix();
        float score = ScoreManager.instance.score;
        Run("wait 1");
        Assert.True(ScoreManager.instance.score > score + 100);
        Run("Cdchangecontroller.shownextcd 1");
        Assert.False(Shown("next cd 1"));
        Assert.True(Shown("next cd 2"));
    }

    [Fact]
    public void TurningTheKnobSetsTheEffectAndItsBonusInsideTheEffectRange()
    {
        StartGame();
        At(0, 5);
        // While the button is held, moving from x 300 to 100 turns the knob to 90 degrees and sets
        // effect R at volume 0.6. The bonus is expected only at the later deck time.
        Run("mouse 300 300", "KnobController.OnPointerDown", "KnobController.OnPointerExit", "mouse 100 300", "wait 0.1");
        var effect = GameObject.Find("SoundEffect").GetComponent<AudioSource>();
        Assert.Equal(90, GameObject.Find("knob").transform.localEulerAngles.z, 3);
        Assert.Equal(0.6f, effect.volume, 3);
        Assert.Equal("effect R", effect.clip.name);
        Assert.False(ScoreManager.instance.effectbonus);
        At(0, 9);
        Assert.True(ScoreManager.instance.effectbonus);
        // Moving after release leaves the knob where it was. A new drag to the right brings the
        // volume back to 0.
        Run("release", "mouse 300 100", "wait 0.1");
        Assert.Equal(90, GameObject.Find("knob").transform.localEulerAngles.z, 3);
        Run("mouse 300 300", "KnobController.OnPointerDown", "mouse 500 300", "wait 0.1");
        Assert.Equal(0, effect.volume, 3);
        Assert.False(ScoreManager.instance.effectbonus);
    }

    [Fact]
    public void PauseStopsTimeAndAudioUntilResumedRestartOrExit()
    {
        var beat = StartGame();
        Run("BeatManager.callpause");
        float time = beat.audiosources[0].time;
        Run("wait 1");
        Assert.True(Shown("pause menu"));
        Assert.Equal(time, beat.audiosources[0].time);
        Run("BeatManager.callresume", "wait 1");
        Assert.False(Shown("pause menu"));
        Assert.Equal(time + 1, beat.audiosources[0].time, 1);
        Run("BeatManager.callrestart");
        Assert.Equal("Game", Scene);
        Assert.NotSame(beat, BeatManager.instance);
        Run("BeatManager.callexit");
        Assert.Equal("Menu", Scene);
    }

    /// <summary>
    /// With deck 1 at 16 the next song is judged perfect, at 16.3 good, and at 17 a miss.
    /// </summary>
    [Theory]
    [InlineData(16, "perfect")]
    [InlineData(16.3f, "good")]
    [InlineData(17, "miss")]
    public void PlayingTheNextSongIsJudgedByItsMixStart(float deck1Time, string popup)
    {
        StartGame();
        At(0, deck1Time);
        Run("BeatManager.playTrack 1");
        Assert.Equal(popup, Sprite("popup"));
    }

    [Fact]
    public void ScoreIsPerfectGoodOrMissAndAFullGaugeRaisesTheCombo()
    {
        StartGame();
        var score = ScoreManager.instance;
        // Starting from 0, scores of 0.5 and 0.3 add 3.5 in total. A full gauge raises the combo
        // to 2 and empties the gauge, and a score of 0 drops the combo to 1, for a total of 5.
        score.score = 0;
        score.addScore(0.5f);
        score.addScore(0.3f);
        Assert.Equal(3.5f, score.score);
        score.combogauge.fillAmount = 0.9995f;
        score.addScore(1);
        Assert.Equal(2, score.combo);
        Assert.Equal(0, score.combogauge.fillAmount);
        score.addScore(0);
        Assert.Equal(1, score.combo);
        Assert.Equal(5f, score.score);
    }

    [Fact]
    public void AMixTimeIsLookedUpByTheOtherSongAndIsZeroWithoutAPair()
    {
        // Mix times are looked up by the other song's filename. A song with no entry, or an empty
        // list, gives 0.
        var pulse = JsonUtility.FromJson<Songnote>("{\"filename\":\"pulse\",\"mixstarttimes\":[{\"name\":\"anthem\",\"time\":16}],\"mixendtimes\":[]}");
        pulse.get_mixstarttime(new Songnote { filename = "anthem" });
        Assert.Equal(16, pulse.current_mixstarttime);
        pulse.get_mixstarttime(new Songnote { filename = "skyline" });
        pulse.get_mixendtime(new Songnote { filename = "anthem" });
        Assert.Equal(0, pulse.current_mixstarttime);
        Assert.Equal(0, pulse.current_mixendtime);
    }
}
