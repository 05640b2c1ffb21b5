/*
 * Groups the Text and Image references of one ranking row; it has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingUI_Controller : MonoBehaviour
{
    public Text textrank;
    public Text textname;
    public Text textscore;
    public Image Bg;

}
