/*
 * Runs the tutorial scene. It types out dialog lines one character every 0.05 s and advances on
 * taps, then runs a tap-along drill with music. Ten taps in a row about beat seconds apart unlock
 * a series of learn images. After the last image, PlayerPrefs "learn" is set to 1, which
 * Menubutton checks, and the Menu loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class learnManager : MonoBehaviour
{
    public static learnManager instance;

    public string[] dialogs;
    public Image character;
    public Text text;
    public int currentdialog;
    public bool isplay;
    public Sprite image2;
    public Button skipbutton;
    public Button tempobutton;
    public Image Bpmimage;
    public AudioSource audioSource;

    public bool temporun;
    public float tempo;
    public float beat;
    public GameObject bad;
    public Text good;
    public Sprite[] learns;
    public Image imagelearn;

    private int goodcount;
    private int learncount;

    void Awake()
    {
        instance = this;
        currentdialog = 0;
        isplay = false;
        temporun = false;
        tempo = 0;
        // The expected gap between taps, in seconds.
        beat = 0.46875f;
        goodcount = 0;
        learncount = 0;
    }

    void Start()
    {
        StartCoroutine(runtext());
    }

    /// <summary>
    /// isplay stays true while typing; when touchskip clears it, the loop breaks and the full line
    /// shows at once.
    /// </summary>
    IEnumerator runtext()
    {
        isplay = true;
        int length = dialogs[currentdialog].Length;
        for (int i = 0; i < length; i++)
        {
            if (!isplay)
                break;

            text.text = dialogs[currentdialog].Substring(0, (i + 1));
            yield return new WaitForSeconds(0.05f);
        }
        text.text = dialogs[currentdialog];
        isplay = false;
    }

    /// <summary>
    /// A tap during typing finishes the line, and the next tap moves on. After the last line, the
    /// scene switches to the drill: it swaps the character sprite, hides the dialog, shows the BPM
    /// image and tempo button, and starts the timer and music.
    /// </summary>
    public void touchskip()
    {
        if (isplay)
            isplay = false;
        else
        {
            currentdialog++;
            if (currentdialog < dialogs.Length)
                StartCoroutine(runtext());
            else
            {
                character.sprite = image2;

                skipbutton.gameObject.SetActive(false);
                text.gameObject.SetActive(false);

                Bpmimage.gameObject.SetActive(true);
                tempobutton.gameObject.SetActive(true);

                temporun = true;

                audioSource.Play();
            }
        }
    }

    void Update()
    {
        if (temporun)
        {
            // tempo counts seconds since the drill started or since the last tap, since touchtempo
            // resets it.
            tempo += Time.deltaTime;
        }
    }

    public void touchtempo()
    {
        Debug.Log(tempo);

        // The window is ±20% of beat: with beat 0.46875, temporange is 0.09375, so gaps between
        // 0.375 and 0.5625 s count.
        float temporange = beat*0.2f;
        
        if(tempo > beat - temporange && tempo < beat + temporange)
        {
            goodcount++;
            good.text = goodcount.ToString();
            good.gameObject.SetActive(true);
            bad.SetActive(false);
            if(goodcount >= 10)
            {
                Bpmimage.gameObject.SetActive(false);
                tempobutton.gameObject.SetActive(false);

                temporun = false;

                good.gameObject.SetActive(false);
                bad.SetActive(false);

                audioSource.Stop();

                imagelearn.gameObject.SetActive(true);
                imagelearn.sprite = learns[learncount];
            }
        }
        else
        {
            // A miss resets the count, so the ten good taps must be consecutive.
            goodcount = 0;
            good.text = goodcount.ToString();
            good.gameObject.SetActive(false);
            bad.SetActive(true);
        }
        tempo = 0;
    }

    public void nextlearn()
    {
        // On the last image, the tutorial is marked done and the menu loads; otherwise the next
        // image is shown.
        if(learncount >= learns.Length - 1)
        {
            PlayerPrefs.SetInt("learn", 1);
            SceneManager.LoadScene("Menu");
        }
        else
        {
            learncount++;
            imagelearn.sprite = learns[learncount];
        }
    }
}
