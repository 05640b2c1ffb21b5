/*
 * Groups the rank, name, song and score Text references of one song ranking row; it has no
 * behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ranking_song_uicontroller : MonoBehaviour
{
    public Text textrank;
    public Text textname;
    public Text textsong;
    public Text textscore;
}
