/*
 * Builds a scrolling list of songs parsed from JSON text assets and lets the player toggle up to
 * four of them. The picks are mirrored in the slot widgets, and the play button appears only when
 * exactly four are chosen. callplay joins the four chosen file names with "@" into the SONG
 * preference and then loads the Game scene.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Selectsongmanager : MonoBehaviour {

    public static Selectsongmanager instance;
    public TextAsset[] songbook;
    public Texture[] cover;
    public GameObject songPrefab;
    public RectTransform parent;

    public List<Selectsong_controller> songs;
    public List<Selectsong_controller> select_songs;

    public Songslotcontroller[] slots;

    public Button playbtn;

    Songnote[] songnotebook;

    void Awake()
    {

        instance = this;

        songs = new List<Selectsong_controller>();
        select_songs = new List<Selectsong_controller>();

        songnotebook = new Songnote[songbook.Length];

        for (int i = 0; i < songbook.Length; i++)
        {
            songnotebook[i] = JsonUtility.FromJson<Songnote>(songbook[i].text);
        }
    }

    void Start()
    {
        Vector2 sizetrans = parent.sizeDelta;
        // Each entry is 165 units tall, so the content height is 165 times the song count. For
        // example, 6 songs give a height of 990, with entries placed at 0, -165, -330 and so on.
        sizetrans.y = 165 * songnotebook.Length;
        parent.sizeDelta = sizetrans;
        


        for (int i = 0; i < songnotebook.Length; i++)
        {

            GameObject newobj = Instantiate(songPrefab);
            newobj.transform.SetParent(parent.transform);
            newobj.SetActive(true);


            RectTransform trans = newobj.GetComponent<RectTransform>();
            trans.localPosition = new Vector3(0, (165 * -i), 0);

            Selectsong_controller buf_manager = newobj.GetComponent <Selectsong_controller>();
            // Covers are matched to songbook by index, so cover must list the songs in the same
            // order and be at least as long.
            buf_manager.cover.texture = cover[i];
            buf_manager.name.text = songnotebook[i].name;
            buf_manager.author.text = songnotebook[i].author;
            buf_manager.Bpm.text = songnotebook[i].bpm.ToString();
            buf_manager.song = songnotebook[i];

            Button buf_btn = newobj.GetComponent<Button>();
            // Each button needs its own copy of the index because a for loop's variable is shared
            // by every closure that captures it.
            int num = i;

            UnityEngine.Events.UnityAction call = ()=>{
                Selectsongmanager.instance.selectsong(num);
            };

            buf_btn.onClick.AddListener(call);
            songs.Add(buf_manager);
        }

    }

    public void selectsong(int index)
    {

        if(select_songs.Contains(songs[index]))
        {
            
            songs[index].Select.gameObject.SetActive(false);
            select_songs.Remove(songs[index]);
            
        }else{

            // A fifth pick is ignored, though updateslot still runs.
            if (select_songs.Count < 4)
            {

                songs[index].Select.gameObject.SetActive(true);
                select_songs.Add(songs[index]);
            }


        }
        updateslot();

    }


    public void updateslot()
    {
        for (int i = 0; i < slots.Length; i++)
        {
            if (i < select_songs.Count)
            {
                slots[i].useslot(select_songs[i].cover.texture);
            }
            else {
                slots[i].close();
            }

        }

        playbtn.gameObject.SetActive(select_songs.Count == 4);

    }

    public void callplay()
    {

        // Reads exactly the first four picks, so this depends on the play button appearing only
        // when four songs are selected.
        string names = select_songs[0].song.filename+"@"+ select_songs[1].song.filename + "@" + select_songs[2].song.filename + "@" + select_songs[3].song.filename;

        PlayerPrefs.SetString("SONG", names);

        SceneManager.LoadScene("Game");

    }

}
