/*
 * Shows the score popup sprite at the given index (BeatManager passes 0, 1 or 2) at its native
 * size.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popupeffectcontroller : MonoBehaviour
{
    public Sprite[] scoreeffect;
    public Image Popupeffect;

    public void callpopup(int index)
    {
        Popupeffect.sprite = scoreeffect[index];
        Popupeffect.SetNativeSize();
        Popupeffect.gameObject.SetActive(true);
    }
}
