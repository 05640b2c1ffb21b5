/*
 * Shows the score image using the sprite at the given index in Colors.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreColor : MonoBehaviour
{
    public Sprite[] Colors;
    public Image Score;
    public void setcolor(int index)
    {
        Score.gameObject.SetActive(true);
        Score.sprite = Colors[index];
    }
}
