/*
 * Holds one song entry's UI parts and song data. Its selection marker starts hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class Selectsong_controller : MonoBehaviour
{
    public RawImage cover;
    public Text name;
    public Text author;
    public Text Bpm;
    public Image Select;
    public Songnote song;

    void Awake()
    {
        Select.gameObject.SetActive(false);
    }
}
