/*
 * A single selection slot: useslot shows the given cover by enabling the mask, and close hides it
 * again.
 */
using UnityEngine;
using UnityEngine.UI;
public class Songslotcontroller : MonoBehaviour
{
    public GameObject mask;

    public RawImage cover;

    public void useslot(Texture tex)
    {
        cover.texture = tex;
        mask.SetActive(true);

    }

    public void close()
    {
        mask.SetActive(false);
    }
}
