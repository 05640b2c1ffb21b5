/*
 * Runs a two-deck mixing round. Awake loads four songs whose IDs are stored '@'-separated in
 * PlayerPrefs "SONG", puts the first two on decks 0 and 1, and offers the last two as spare CDs
 * through Cdchangecontroller. After a four-second countdown deck 0 plays, and from then on each
 * Update adds a per-frame mix score based on the Songnote mix start and end times and the
 * errorRange window. Each swapTrack call raises step (0, 1, 2), which chooses the deck scored as
 * ending and the one scored as starting. Once step is 2 and deck 1 passes its song's endtime, the
 * score and song filenames are saved and the Result scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BeatManager : MonoBehaviour
{
    /// <summary>
    /// Set to the latest instance in Awake; Cdchangecontroller reaches songtracks and swapTrack
    /// through it.
    /// </summary>
    public static BeatManager instance;
    /// <summary>
    /// Seconds moved by forwardTrack and backwardTrack; CDRotation multiplies it by its speed to
    /// turn the disc.
    /// </summary>
    public float timeStep;
    /// <summary>
    /// Half-width in seconds of every timing window: an offset of 0 scores 1, falling linearly to 0
    /// at an offset of errorRange.
    /// </summary>
    public float errorRange;
    public Songloader songloader;
    /// <summary>
    /// All four loaded songs in PlayerPrefs order; entries 2 and 3 are the spare CDs.
    /// </summary>
    public Songnote[] currentsongs;
    public AudioSource[] audiosources;
    /// <summary>
    /// The song now on each deck, written only by changeSong.
    /// </summary>
    public Songnote[] songtracks;
    public Image[] cdImage;
    public Image[] cdChangeImage;
    public Text[] bpmText;
    public Image[] bpmImage;
    public Sprite bpmSYNC;
    public Sprite bpmNoSYNC;
    public CDRotation[] cdRotations;
    /// <summary>
    /// Each deck's AudioSource volume is trackVolumes times channelVolumes for that deck, so both
    /// arrays need two entries.
    /// </summary>
    public float[] channelVolumes;
    public float[] trackVolumes;
    public Text[] trackNames;
    public Text[] trackTimes;
    public Cdchangecontroller cdchange;
    public Button[] playBtns;
    public GameObject[] plusBtns;
    public GameObject[] minusBtns;
    public GameObject[] changecdBtns;
    public Slider[] bpmSliders;

    public bool isplay;
    public ScoreColor scoreColor;
    public Wavedrawcontroller Wavedraw;
    public Popupeffectcontroller popupeffect;

    public GameObject countdown3;
    public GameObject countdown2;
    public GameObject countdown1;
    public GameObject countdownstart;
    public GameObject Finish;
    public GameObject pausemenu;

    /// <summary>
    /// Counts swapTrack calls; the scoring branches in Update and the finish check only handle 0, 1
    /// and 2.
    /// </summary>
    private int step;
    /// <summary>
    /// These remember which decks were playing at pause, so callresume restarts only those.
    /// </summary>
    private bool istrack1play;
    private bool istrack2play;

    private void Awake()
    {
        instance = this;

        isplay = false;
        step = 0;
        istrack1play = false;
        istrack2play = false;

        // At least four IDs joined by '@' are needed, or indexing songIDs throws.
        string songID = PlayerPrefs.GetString("SONG");
        string[] songIDs = songID.Split('@');

        currentsongs = songloader.loadsong(new string[] {
            songIDs[0], songIDs[1], songIDs[2], songIDs[3]
        });
        songtracks = new Songnote[2];

        // The third and fourth songs become the spare CDs, none of them used yet.
        cdchange.createnextcd(new Songnote[] { currentsongs[2] ,currentsongs[3] });

        // The first hand-over, from deck 0's song into deck 1's, is worked out before any scoring
        // reads current_mixendtime or current_mixstarttime.
        currentsongs[0].get_mixendtime(currentsongs[1]);
        currentsongs[1].get_mixstarttime(currentsongs[0]);

        cdChangeImage[0].sprite = currentsongs[2].cover;
        cdChangeImage[1].sprite = currentsongs[3].cover;

        changeSong(0, currentsongs[0]);
        changeSong(1, currentsongs[1]);
    }

    void Start()
    {
        // Both coroutines run side by side: the deck 0 waveform mark is set after 1 s, while
        // playback waits out the 4 s countdown.
        StartCoroutine(waitAndStart());
        StartCoroutine(countdown());
    }

    IEnumerator waitAndStart()
    {
        yield return new WaitForSeconds(1f);

        Wavedraw.markStartTrack1();
    }

    IEnumerator countdown()
    {
        countdown3.SetActive(true);
        yield return new WaitForSeconds(1f);
        countdown3.SetActive(false);
        countdown2.SetActive(true);
        yield return new WaitForSeconds(1f);
        countdown2.SetActive(false);
        countdown1.SetActive(true);
        yield return new WaitForSeconds(1f);
        countdown1.SetActive(false);
        countdownstart.SetActive(true);
        yield return new WaitForSeconds(1f);

        countdownstart.SetActive(false);

        // Only deck 0 starts here; deck 1 waits for playTrack. Setting isplay turns on scoring in
        // Update.
        if (currentsongs.Length != 0)
        {
            audiosources[0].Play();
            istrack1play = true;
        }
        cdRotations[0].isplay = true;

        isplay = true;
    }

    /// <summary>
    /// Loads a song onto a deck and refreshes its clip, title, cover and base BPM text.
    /// </summary>
    public void changeSong(int track, Songnote song)
    {
        songtracks[track] = song;

        audiosources[track].clip = song.song;
        trackNames[track].text = song.author + " - " + song.name;

        cdImage[track].sprite = song.cover;
        bpmText[track].text = song.bpm.ToString();
    }

    /// <summary>
    /// Stops the chosen deck and its disc, hands that deck the play, +/- and BPM slider controls,
    /// and disables those of the other deck. When the chosen deck is 0, deck 1's change-CD button
    /// is also shown.
    /// </summary>
    public void swapTrack(int track, Songnote song)
    {
        // step rises before anything else, so the next Update already scores with the new step.
        step++;

        audiosources[track].Stop();
        cdRotations[track].dostop();
        if (track == 0)
        {
            playBtns[1].interactable = false;
            plusBtns[1].SetActive(false);
            minusBtns[1].SetActive(false);
            changecdBtns[1].SetActive(true);
            bpmSliders[1].interactable = false;

            playBtns[0].interactable = true;
            plusBtns[0].SetActive(true);
            minusBtns[0].SetActive(true);
            changecdBtns[0].SetActive(false);
            bpmSliders[0].interactable = true;

        }
        else
        {
            playBtns[0].interactable = false;
            plusBtns[0].SetActive(false);
            minusBtns[0].SetActive(false);
            bpmSliders[0].interactable = false;

            playBtns[1].interactable = true;
            plusBtns[1].SetActive(true);
            minusBtns[1].SetActive(true);
            changecdBtns[1].SetActive(false);
            bpmSliders[1].interactable = true;
        }

        changeSong(track, song);
        if (track == 0)
            Wavedraw.markStartTrack2();
        else
            Wavedraw.markStartTrack1();
    }

    /// <summary>
    /// Sets the colour hint for starting a deck: 0 above perfectpoint, 2 when the score is
    /// effectively zero (below 1e-6), 1 otherwise. Deck 0 is judged on its start against deck 1's
    /// clock, and deck 1 against deck 0's.
    /// </summary>
    private void checkstartscorecolor(int track)

    {
        if (track == 0)
        {
            float mixtime = checkmixtime_track1_step1();
            if (mixtime > ScoreManager.instance.perfectpoint)
            {
                scoreColor.setcolor(0);
            }
            else if (mixtime < 0.000001f)
            {
                scoreColor.setcolor(2);
            }
            else
            {
                scoreColor.setcolor(1);
            }
        }
        else
        {
            float mixtime = checkmixtime_track2_step0();
            if (mixtime > ScoreManager.instance.perfectpoint)
            {
                scoreColor.setcolor(0);
            }
            else if (mixtime < 0.000001f)
            {
                scoreColor.setcolor(2);
            }
            else
            {
                scoreColor.setcolor(1);
            }
        }

    }

    /// <summary>
    /// Starts the deck, then grades that start once with a popup and a one-off bonus.
    /// </summary>
    public void playTrack(int track)
    {
        audiosources[track].Play();
        checkstartscorecolor(track);
        checkplaytrackscore(track);
    }

    /// <summary>
    /// Compares the other deck's time minus this song's mix start with this deck's position.
    /// Example: errorRange 0.5, other deck at 30.2, mix start 20, this deck at 10.0: the offset is
    /// 0.2, so mixtime is 1 - 0.2/0.5 = 0.6. A value above perfectpoint gives popup 0 and +500, a
    /// zero value gives popup 2 and no points, and anything else gives popup 1 and +200.
    /// </summary>
    public void checkplaytrackscore(int track)
    {
        float mixtime = 0;

        if (track == 0)
        {
            // Both bounds are strict, so an offset of exactly errorRange scores 0.
            if (audiosources[1].time - (songtracks[track].current_mixstarttime) > audiosources[track].time - errorRange
                        && audiosources[1].time - (songtracks[track].current_mixstarttime) < audiosources[track].time + errorRange)
            {
                mixtime = (1f - Mathf.Abs(audiosources[1].time - (songtracks[track].current_mixstarttime) - audiosources[track].time) / errorRange);
            }
            else
            {
                mixtime = 0;
            }
        }
        else if (track == 1)
        {
            if (audiosources[0].time - (songtracks[track].current_mixstarttime) > audiosources[track].time - errorRange
                        && audiosources[0].time - (songtracks[track].current_mixstarttime) < audiosources[track].time + errorRange)
            {
                mixtime = (1f - Mathf.Abs(audiosources[0].time - (songtracks[track].current_mixstarttime) - audiosources[track].time) / errorRange);
            }
            else
            {
                mixtime = 0;
            }
        }

        if (mixtime > ScoreManager.instance.perfectpoint)
        {
            popupeffect.callpopup(0);
            ScoreManager.instance.addScore(500);
        }
        else if (mixtime < 0.000001f)
        {
            popupeffect.callpopup(2);
        }
        else
        {
            popupeffect.callpopup(1);
            ScoreManager.instance.addScore(200);
        }
    }

    /// <summary>
    /// Jumps the deck forward by timeStep seconds and turns its disc to match, then refreshes the
    /// start colour hint.
    /// </summary>
    public void forwardTrack(int track)
    {
        audiosources[track].time += timeStep;
        cdRotations[track].rotateForward(timeStep);

        checkstartscorecolor(track);
    }

    public void backwardTrack(int track)
    {
        float newtime = audiosources[track].time - timeStep;
        // The time is clamped at 0, so stepping back near the beginning never goes negative.
        if (newtime < 0)
        {
            newtime = 0;
        }
        audiosources[track].time = newtime;
        cdRotations[track].rotateBackward(timeStep);

        checkstartscorecolor(track);
    }

    public void changeTrack1Volume(float value)
    {
        trackVolumes[0] = value;
        applyVolume(0);
    }

    public void changeTrack2Volume(float value)
    {
        trackVolumes[1] = value;
        applyVolume(1);
    }

    public void changeTrackChannel(float value)
    {
        // -0.5 to 0.5
        float channelValue = value - 0.5f;

        // left is 0, right is 1
        int track = channelValue > 0 ? 1 : 0;

        // assign channel volumes
        channelVolumes[track] = 1 - Mathf.Abs(channelValue * 2);
        // The deck on the far side keeps full channel volume. Example: value 0.75 gives
        // channelValue 0.25, so deck 1's channel is 1 - 0.5 = 0.5 and deck 0 stays at 1. A value
        // of 0.5 leaves both at 1.
        channelVolumes[1 - track] = 1;

        // both tracks apply volume
        applyVolume(track);
        applyVolume(1 - track);
    }

    private void applyVolume(int track)
    {
        // Example: a track volume of 0.8 with a channel volume of 0.5 gives 0.4.
        audiosources[track].volume = trackVolumes[track] * channelVolumes[track];
    }

    public void changeBpmTrack1(float value)
    {
        // value is a BPM offset, and pitch scales playback speed by the same ratio. Example: bpm
        // 120 and value 6 give pitch 1.05 and the text "126". Negative values slow the deck down.
        float changedValue = value / songtracks[0].bpm;
        audiosources[0].pitch = 1 + changedValue;
        bpmText[0].text = (songtracks[0].bpm + Mathf.RoundToInt(value)).ToString();
    }

    public void changeBpmTrack2(float value)
    {
        float changedValue = value / songtracks[1].bpm;
        audiosources[1].pitch = 1 + changedValue;
        bpmText[1].text = (songtracks[1].bpm + Mathf.RoundToInt(value)).ToString();
    }

    IEnumerator waitFinish()
    {
        // Lowers both decks by 0.3 volume per second for about three seconds of game time, so a
        // deck at 1 ends near 0.1. Then the Result scene loads.
        float waitTime = 3f;
        while (waitTime > 0)
        {
            audiosources[0].volume -= 0.3f * Time.deltaTime;
            audiosources[1].volume -= 0.3f * Time.deltaTime;
            yield return null;
            waitTime -= Time.deltaTime;
        }
        SceneManager.LoadScene("Result");
    }

    void Update()
    {
        // Sync is judged on the displayed strings, so the decks count as synced when their rounded
        // BPMs match.
        if (bpmText[0].text == bpmText[1].text)
        {
            bpmImage[0].sprite = bpmSYNC;
            bpmImage[1].sprite = bpmSYNC;
        }
        else
        {
            bpmImage[0].sprite = bpmNoSYNC;
            bpmImage[1].sprite = bpmNoSYNC;
        }

        // Example: 125 s gives getmin 2.05, which is formatted "2.05" and shown as "2:05".
        trackTimes[0].text = getmin(audiosources[0].time).ToString("0.00").Replace(".", ":");
        trackTimes[1].text = getmin(audiosources[1].time).ToString("0.00").Replace(".", ":");

        if (isplay)
        {
            // Setting isplay to false stops this finish block and the scoring below from running
            // again.
            if (step == 2 && audiosources[1].time > songtracks[1].endtime)
            {
                isplay = false;

                if(ScoreManager.instance.score < 0)
                {
                    ScoreManager.instance.score = 0;
                }

                // The score is clamped at zero and stored divided by 10.
                PlayerPrefs.SetFloat("SCORE", ScoreManager.instance.score/10);

                // The four filenames are joined with '#' and saved under SONG_ID.
                string songID = currentsongs[0].filename + "#"
                                + currentsongs[1].filename + "#"
                                + currentsongs[2].filename + "#"
                                + currentsongs[3].filename;
                Debug.Log(songID);
                PlayerPrefs.SetString("SONG_ID", songID);

                Finish.SetActive(true);
                StartCoroutine(waitFinish());
            }

            // A frame scores only when both the ending check and the starting check are above
            // zero. With both decks audible, the start score counts only if the displayed BPMs
            // match; if either deck is silent, the end score counts instead. Steps 0 and 2 end
            // deck 0 into deck 1, and step 1 is the mirror case. Because the result is added every
            // frame, a longer overlap earns more.
            float mixtime = 0;
            if (step == 0)
            {
//Track Blue = Track1 , Track Red = Track2

                float track1_mixtime = checkmixtime_track1_step0();
                float track2_mixtime = checkmixtime_track2_step0();

                if (track1_mixtime > 0 && track2_mixtime > 0)
                {
                    if (audiosources[0].volume > 0 && audiosources[1].volume > 0)
                    {
                        if (bpmText[0].text == bpmText[1].text)
                            mixtime = track2_mixtime;
                    }
                    else
                    {
                        mixtime = track1_mixtime;
                    }
                }
            }
            else if (step == 1)
            {
                //Track Blue = Track1 , Track Red = Track2

                float track1_mixtime = checkmixtime_track1_step1();
                float track2_mixtime = checkmixtime_track2_step1();

                if (track1_mixtime > 0 && track2_mixtime > 0)
                {
                    if (audiosources[0].volume > 0 && audiosources[1].volume > 0)
                    {
                        if (bpmText[0].text == bpmText[1].text)
                            mixtime = track1_mixtime;
                    }
                    else
                    {
                        mixtime = track2_mixtime;
                    }
                }
            }
            else if (step == 2)
            {
                //Track Blue = Track1 , Track Red = Track2

                float track1_mixtime = checkmixtime_track1_step0();
                float track2_mixtime = checkmixtime_track2_step0();

                if (track1_mixtime > 0 && track2_mixtime > 0)
                {
                    if (audiosources[0].volume > 0 && audiosources[1].volume > 0)
                    {
                        if (bpmText[0].text == bpmText[1].text)
                            mixtime = track2_mixtime;
                    }
                    else
                    {
                        mixtime = track1_mixtime;
                    }
                }
            }

            ScoreManager.instance.addScore(mixtime);
        }
    }

    /// <summary>
    /// Packs minutes and whole seconds as minutes + seconds/100 for display, dropping fractions of
    /// a second; 45.7 s gives 0.45.
    /// </summary>
    private float getmin(float sec) {
        float minute = Mathf.Floor(sec/60);
        float second = Mathf.Floor(sec - (minute*60));
        return minute+(second/100);
    }


    /// <summary>
    /// Scores the outgoing deck against current_mixendtime. While it plays audibly, it returns 1
    /// before the end time and then falls to 0 at errorRange past it; at 60.2 with an end of 60 and
    /// errorRange 0.5, that is 0.6. Once the deck is stopped or muted, it returns 1 after the end
    /// time and less the earlier it stopped, down to 0 at errorRange before it.
    /// </summary>
    private float checkMixEndTime(int track)
    {
        if (audiosources[track].isPlaying && audiosources[track].volume > 0)
        {
            if (audiosources[track].time < songtracks[track].current_mixendtime + errorRange)
            {
                if (audiosources[track].time < songtracks[track].current_mixendtime) // between time
                {
                    return 1;
                }
                else
                {
                    return (1f - ((audiosources[track].time) - (songtracks[track].current_mixendtime)) / errorRange);
                }
            }
            else
            {
                return 0;
            }
        }
        else
        {
             if (audiosources[track].time > songtracks[track].current_mixendtime - errorRange)
             {
                 if (audiosources[track].time > songtracks[track].current_mixendtime) // between time
                 {
                     return 1;
                 }
                 else
                 {
                    return (1f - ((songtracks[track].current_mixendtime) - (audiosources[track].time)) / errorRange);
                 }
             }
             else
             {
                 return 0;
             }
        }
    }

    /// <summary>
    /// Scores the incoming deck, track, against the clock of the _base deck. While track plays
    /// audibly, it uses the same offset formula as checkplaytrackscore. Otherwise it returns 1
    /// while the base deck is still before current_mixstarttime and 0 once the base is errorRange
    /// or more beyond it.
    /// </summary>
    private float checkMixStartTime(int track, int _base)
    {
        if (audiosources[track].isPlaying && audiosources[track].volume > 0)
        {
            if (audiosources[_base].time - (songtracks[track].current_mixstarttime) > audiosources[track].time - errorRange
                        && audiosources[_base].time - (songtracks[track].current_mixstarttime) < audiosources[track].time + errorRange)
            {
                return (1f - Mathf.Abs(audiosources[_base].time - (songtracks[track].current_mixstarttime) - audiosources[track].time) / errorRange);
            }
            else
            {
                return 0;
            }
        }
        else
        {
            if (audiosources[_base].time < songtracks[track].current_mixstarttime + errorRange)
            {
                if (audiosources[_base].time < songtracks[track].current_mixstarttime) // between time
                {
                    return 1;
                }
                else
                {
                    return (1f - ((songtracks[track].current_mixstarttime) - (audiosources[_base].time)) / errorRange);
                }
            }
            else
            {
                return 0;
            }
        }
    }
    /// <summary>
    /// In these wrappers, step0 means deck 0 ending and deck 1 starting on deck 0's clock; step1 is
    /// the reverse.
    /// </summary>
    private float checkmixtime_track1_step0()
    {
        return checkMixEndTime(0);
    }

    private float checkmixtime_track2_step0()
    {
        return checkMixStartTime(1, 0);
    }

    private float checkmixtime_track1_step1()
    {
        return checkMixStartTime(0, 1);
    }

    private float checkmixtime_track2_step1()
    {
        return checkMixEndTime(1);
    }

    void FixedUpdate()
    {

    }

    /// <summary>
    /// Records which decks were playing, pauses them, and sets timeScale to 0, which freezes
    /// coroutine waits and every deltaTime-driven movement.
    /// </summary>
    public void callpause()
    {
        pausemenu.SetActive(true);
        if(audiosources[0].isPlaying){
            istrack1play = true;
            audiosources[0].Pause();
        }else{
            istrack1play = false;
        }
        
        if(audiosources[1].isPlaying){
            istrack2play = true;
            audiosources[1].Pause();
        }else{
            istrack2play = false;
        }
        Time.timeScale = 0;
    }

    public void callresume()
    {
        Time.timeScale = 1;
        pausemenu.SetActive(false);
        // Only decks recorded as playing at pause are restarted.
        if(istrack1play){
             audiosources[0].Play();
        }
        if(istrack2play){
             audiosources[1].Play();
        }
    }

    public void callrestart()
    {
        // timeScale is global and carries over to the next scene, so it is reset before loading.
        Time.timeScale = 1;
        SceneManager.LoadScene("Game");
    }

    public void callexit()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene("Menu");
    }
}
