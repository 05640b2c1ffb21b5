/*
 * Draws two scrolling waveform displays from the two audio sources of BeatManager, with track 1 as
 * bars rising above a middle line and track 2 as bars falling below it. Awake picks the bar width
 * from the stored level and works out the screen half-width and the middle Y. Start creates the
 * bars and one swap marker per track, then turns each clip into an array of averaged amplitudes.
 * Each Update maps playback position to an array index and redraws the bars from there.
 * markStartTrack1 and markStartTrack2 write -1 into those arrays, and rendering moves a track's
 * swap marker to a bar that shows -1.
 */
using UnityEngine;

public class Wavedrawcontroller : MonoBehaviour

{

    // Drawing Properties

    public int resolution1;
    /// <summary>
    /// Both resolution fields start as divisors of the clip frequency, and loadTrack turns them
    /// into samples per bucket, so 44100 Hz / 100 gives 441. Set them before Start runs.
    /// </summary>
    public int resolution2;

    public GameObject wave1Prefab;
    public GameObject wave2Prefab;

    public GameObject waveSwapPrefab;

    public float lineWidthEasy;
    public float lineWidthNormal;
    public float lineWidthHard;
    public float swapLineWidth;
    /// <summary>
    /// Set in Awake from the level. It is both the width of each bar and the spacing between bars.
    /// </summary>
    float lineWidth;

    /// <summary>
    /// Half the visible width in world units (orthographicSize * aspect). Bars start at
    /// -screenWidth, the left edge.
    /// </summary>
    float screenWidth;
    float middleLineY;

    /// <summary>
    /// x is the bottom and y is the top of the waveform area. For example, lineY (-2, 4) gives
    /// middleLineY 1.
    /// </summary>
    public Vector2 lineY;

    LineRenderer[] wave1Lines;
    LineRenderer wave1Swap;
    float[] track1Samples;
    /// <summary>
    /// One mean absolute amplitude per bucket. A value of -1 marks the swap position.
    /// </summary>
    float[] track1waveforms;
    private float track1Peak;

    LineRenderer[] wave2Lines;
    LineRenderer wave2Swap;
    float[] track2Samples;
    float[] track2waveforms;
    private float track2Peak;

    void Awake()

    {
        // Level 1 is easy and 2 is normal. Any other value, including 0 from a missing key, uses
        // the hard width.
        int level = PlayerPrefs.GetInt("level");
        if (level == 1)
        {
            lineWidth = lineWidthEasy;
        }
        else if (level == 2)
        {
			lineWidth = lineWidthNormal;
        }
        else
        {
            lineWidth = lineWidthHard;
        }
        // The Inspector value works as a multiplier of the chosen width, so 3 with lineWidth 0.1
        // gives 0.3.
        swapLineWidth = lineWidth * swapLineWidth;
        screenWidth = Camera.main.orthographicSize * Camera.main.aspect;
		middleLineY = ((lineY.y - lineY.x) * 0.5f) + lineY.x;
    }

    void Start()

    {

        // Twice the bars needed to span the half-width, so they cover the whole screen. With
        // screenWidth 8.9 and lineWidth 0.1, ceil(89) * 2 = 178 bars.
        int totalLineNum = Mathf.CeilToInt(screenWidth / lineWidth) * 2;

        wave1Lines = new LineRenderer[totalLineNum];
        wave2Lines = new LineRenderer[totalLineNum];

        for (int i = 0; i < totalLineNum; i++)
        {

            float posX = i * lineWidth;

            var wave1 = Instantiate(wave1Prefab, Vector3.zero, Quaternion.identity);
            wave1.SetActive(true);
            wave1.transform.parent = transform;
            var lineRenderer = wave1.GetComponent<LineRenderer>();
            lineRenderer.startWidth = lineWidth;
            lineRenderer.endWidth = lineWidth;
			lineRenderer.SetPosition(0, new Vector3(-screenWidth + posX, middleLineY, 0f));
            lineRenderer.SetPosition(1, new Vector3(-screenWidth + posX, lineY.y, 0f));
            wave1Lines[i] = lineRenderer;

            var wave2 = Instantiate(wave2Prefab, Vector3.zero, Quaternion.identity);
            wave2.SetActive(true);
            wave2.transform.parent = transform;
			lineRenderer = wave2.GetComponent<LineRenderer>();
            lineRenderer.startWidth = lineWidth;
            lineRenderer.endWidth = lineWidth;
			lineRenderer.SetPosition(0, new Vector3(-screenWidth + posX, middleLineY, 0f));
            lineRenderer.SetPosition(1, new Vector3(-screenWidth + posX, lineY.x, 0f));
            wave2Lines[i] = lineRenderer;

        }

        var swap1 = Instantiate(waveSwapPrefab, Vector3.zero, Quaternion.identity);
        swap1.SetActive(true);
		swap1.transform.parent = transform;
		wave1Swap = swap1.GetComponent<LineRenderer>();
		wave1Swap.startWidth = swapLineWidth;
        wave1Swap.endWidth = swapLineWidth;
		// The marker starts just left of the visible edge, so it is off screen until a marked
		// bucket is drawn. It sits at z -1, while bars sit at z 0.
		wave1Swap.SetPosition(0, new Vector3(-screenWidth - swapLineWidth, middleLineY, -1f));
		wave1Swap.SetPosition(1, new Vector3(-screenWidth - swapLineWidth, lineY.y, -1f));

        var swap2 = Instantiate(waveSwapPrefab, Vector3.zero, Quaternion.identity);
        swap2.SetActive(true);
		swap2.transform.parent = transform;
		wave2Swap = swap2.GetComponent<LineRenderer>();
		wave2Swap.startWidth = swapLineWidth;
        wave2Swap.endWidth = swapLineWidth;
		wave2Swap.SetPosition(0, new Vector3(-screenWidth - swapLineWidth, middleLineY, -1f));
		wave2Swap.SetPosition(1, new Vector3(-screenWidth - swapLineWidth, lineY.x, -1f));

        // Runs after the bars exist and needs the BeatManager clips to be assigned.
        loadTrack1();
        loadTrack2();
	}

    void loadTrack1()
    {
        // Generate waveforms of sample
        // When measuring amplitude in a sound wave, a higher amplitude means the sound is louder.

        AudioClip track = BeatManager.instance.audiosources[0].clip;
        // GetData fills interleaved samples for every channel, so each bucket mixes the channels.
        track1Samples = new float[track.samples * track.channels];
        track.GetData(track1Samples, 0);
        // From here resolution1 holds samples per bucket. Calling loadTrack1 a second time would
        // divide it again.
        resolution1 = track.frequency / resolution1;
        // Integer division drops the trailing samples that do not fill a whole bucket.
        track1waveforms = new float[track1Samples.Length / resolution1];
        track1Peak = 0f;
        for (int i = 0; i < track1waveforms.Length; i++)
        {
            track1waveforms[i] = 0;
            for (int j = 0; j < resolution1; j++)
            {
                track1waveforms[i] += Mathf.Abs(track1Samples[i * resolution1 + j]);
            }
            track1waveforms[i] /= resolution1;
            if (track1waveforms[i] > track1Peak)
            {
                track1Peak = track1waveforms[i];
            }
        }
    }

    public void markStartTrack1(){
        for(int i=0; i<track1waveforms.Length; i++){
            // The bucket's position is a fraction from 0 to 1. It is compared with a window of
            // ±0.01 s around the mix start time plus 0.2 s, divided by clip length. Buckets inside
            // the window lose their amplitude to -1.
            float position = (float)i / track1waveforms.Length;
            float markStartTime = BeatManager.instance.songtracks[1].current_mixstarttime + 0.2f;
            float len = BeatManager.instance.audiosources[0].clip.length;
            float width = 0.01f;
            float searchStart = (markStartTime - width) / len;
            float searchEnd = (markStartTime + width) / len;
            if(position > searchStart && position < searchEnd){
                track1waveforms[i] = -1f;
            }
        }
    }

    void loadTrack2()
    {
        // Generate waveforms of sample
        // When measuring amplitude in a sound wave, a higher amplitude means the sound is louder.

        AudioClip track = BeatManager.instance.audiosources[1].clip;
        track2Samples = new float[track.samples * track.channels];
        track.GetData(track2Samples, 0);
        resolution2 = track.frequency / resolution2;
        track2waveforms = new float[track2Samples.Length / resolution2];
        track2Peak = 0f;
        for (int i = 0; i < track2waveforms.Length; i++)
        {
            track2waveforms[i] = 0;
            for (int j = 0; j < resolution2; j++)
            {
                track2waveforms[i] += Mathf.Abs(track2Samples[i * resolution2 + j]);
            }
            track2waveforms[i] /= resolution2;
            if (track2waveforms[i] > track2Peak)
            {
                track2Peak = track2waveforms[i];
            }
        }
    }

    public void markStartTrack2(){
        for(int i=0; i<track2waveforms.Length; i++){
            float position = (float)i / track2waveforms.Length;
            float markStartTime = BeatManager.instance.songtracks[0].current_mixstarttime + 0.2f;
            float len = BeatManager.instance.audiosources[1].clip.length;
            float width = 0.01f;
            float searchStart = (markStartTime - width) / len;
            float searchEnd = (markStartTime + width) / len;
            if(position > searchStart && position < searchEnd){
                track2waveforms[i] = -1f;
            }
        }
    }

    void renderTrack1(int index)
    {

        for (int i = 0; i < wave1Lines.Length; i++)
        {

            // Stops before the last bucket. Bars past that point keep the positions they had
            // before.
            if (index + i >=  (track1waveforms.Length -1))
            {
                break;
            }

            bool isSwap = false;

            LineRenderer lineRenderer = wave1Lines[i];
            float posX = i * lineWidth;
			float valYmax = 0f;

            // Negative indices occur near the song start because Update shifts the index left.
            // They draw a flat bar just above the middle.
            if (index + i < 0){
				valYmax = Mathf.Lerp(middleLineY + 0.01f, lineY.y, 0);
            } else {
				// The height lerps by amplitude / peak, so amplitude 0.2 with peak 0.4 reaches
				// halfway to the top. For a -1 bucket, t is negative, Lerp clamps it to 0, and
				// isSwap takes over.
				valYmax = Mathf.Lerp(middleLineY + 0.01f, lineY.y, track1waveforms[index + i] / track1Peak);
				isSwap = (track1waveforms[index + i] == -1f);
            }

            // A marked bucket moves the single swap marker to this bar's x. The bar itself keeps
            // its previous position.
            if(isSwap){
                wave1Swap.SetPosition(0, new Vector3(-screenWidth + posX, middleLineY, -1f));
                wave1Swap.SetPosition(1, new Vector3(-screenWidth + posX, lineY.y, -1f)); // 2nd Pos : top
            }else{
                lineRenderer.SetPosition(0, new Vector3(-screenWidth + posX, middleLineY, 0f));
                lineRenderer.SetPosition(1, new Vector3(-screenWidth + posX, valYmax, 0f)); // 2nd Pos : top
            }
        }

    }

    void renderTrack2(int index)
    {

        for (int i = 0; i < wave2Lines.Length; i++)
        {

            if (index + i >= (track2waveforms.Length -1))
            {
                break;
            }

            bool isSwap = false;

            LineRenderer lineRenderer = wave2Lines[i];
            float posX = i * lineWidth;
            float valYmin;

            // Mirrors renderTrack1, drawing below the middle line down toward lineY.x.
            if (index + i < 0){
				valYmin = Mathf.Lerp(middleLineY - 0.01f, lineY.x, 0);
            } else {
				valYmin = Mathf.Lerp(middleLineY - 0.01f, lineY.x, track2waveforms[index + i] / track2Peak);
                isSwap = (track2waveforms[index + i] == -1f);
            }

            if(isSwap){
                wave2Swap.SetPosition(0, new Vector3(-screenWidth + posX, middleLineY, -1f));
                wave2Swap.SetPosition(1, new Vector3(-screenWidth + posX, lineY.x, -1f)); // 2nd Pos : bottom
            }else{
                lineRenderer.SetPosition(0, new Vector3(-screenWidth + posX, middleLineY, 0f));
                lineRenderer.SetPosition(1, new Vector3(-screenWidth + posX, valYmin, 0f)); // 2nd Pos : bottom
            }
        }

    }

    void Update()
    {

        // timeSamples counts per-channel frames, while the buckets cover interleaved data, and the
        // doubling matches two-channel clips. Then half the bar count is subtracted so the current
        // bucket lands mid-screen. For example, 44100 / 441 = 100, times 2 is 200, minus 89 is
        // 111.
        int indexTrack1 = BeatManager.instance.audiosources[0].timeSamples / resolution1;
        indexTrack1 *= 2;
        indexTrack1 -= Mathf.RoundToInt(wave1Lines.Length * 0.5f);
        renderTrack1(indexTrack1);

        int indexTrack2 = BeatManager.instance.audiosources[1].timeSamples / resolution2;
        indexTrack2 *= 2;
        // Uses wave1Lines.Length. Start sizes both bar arrays the same, so the offset is the same
        // for both tracks.
        indexTrack2 -= Mathf.RoundToInt(wave1Lines.Length * 0.5f);
        renderTrack2(indexTrack2);
    }
}
