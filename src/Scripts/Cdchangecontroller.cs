/*
 * Holds the two spare songs for a round and shows a picker panel for a deck, and each spare can be
 * picked once. changecd recomputes the hand-over from the song on the other deck to the picked
 * one, then calls BeatManager.swapTrack on the deck that opened the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cdchangecontroller : MonoBehaviour
{
    public Songnote[] nextcds;
    public bool[] usenextcds;
    public Text[] nextcdtexts;

    public GameObject nextcdpanel;
    public GameObject[] nextcduis;

    private int currenttrack;

    public void createnextcd(Songnote[] cds)
    {
        nextcds = cds;
        usenextcds = new bool[nextcds.Length];
        for (int i = 0; i < usenextcds.Length; i++)
        {
            usenextcds[i] = false;
        }
    }

    public void shownextcd(int track)
    {
        currenttrack = track;
        nextcdpanel.SetActive(true);
        // The loop runs over usenextcds, so nextcdtexts and nextcduis need at least that many
        // entries; spares already used are hidden.
        for (int i = 0; i < usenextcds.Length; i++)
        {
            nextcdtexts[i].text = nextcds[i].name;
            nextcduis[i].SetActive(!usenextcds[i]);
        }
    }

    public void changecd(int index)
    {
        usenextcds[index] = true;
        nextcdpanel.SetActive(false);
        // Spare 0 is timed against deck 1's song and spare 1 against deck 0's, whichever deck
        // opened the panel. shownextcd must run first to set currenttrack, which otherwise stays
        // 0.
        if (index == 0) { 
            BeatManager.instance.songtracks[1].get_mixendtime(nextcds[index]);
            nextcds[index].get_mixstarttime(BeatManager.instance.songtracks[1]);
        }
        else
        {
            BeatManager.instance.songtracks[0].get_mixendtime(nextcds[index]);
            nextcds[index].get_mixstarttime(BeatManager.instance.songtracks[0]);
        }
        BeatManager.instance.swapTrack(currenttrack, nextcds[index]);
    }
}
