/*
 * Lists every stored ranking row for one song group and difficulty as a column of prefab entries,
 * highest score first. Entries whose name matches a search are highlighted. Awake copies the
 * bundled database into persistent storage if it is missing and opens it. Start then builds the
 * list, and didUpdateSearchName recolors the entries it built.
 */
using UnityEngine;
using System.Collections.Generic;
using SQLite4Unity3d;
using SQLite;
using System.Linq;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.IO;

public class Song_Ranking_Manager : MonoBehaviour {

    public static Song_Ranking_Manager instance;
    public Sprite bgsprite;
    public Image bg;
    public string groupname;
    public GameObject RankPrefab;
    public RectTransform parent;
    
    
    public List<Ranking_song_uicontroller> Ranks;

    public InputField Inputname;
    public Color searchTintColor;

    

    SQLiteConnection Connection;

    void Awake()
    {
        instance = this;
        
		bg.sprite = bgsprite;
		string dbname = "GameDJ.db";
		string dbpath = string.Format("{0}/{1}", Application.persistentDataPath, dbname);
		if (!File.Exists(dbpath))
		{
			WWW loadDB = new WWW ("jar:file://" + Application.dataPath + "!/assets/" + dbname);
			while (!loadDB.isDone) {}
			File.WriteAllBytes(dbpath,loadDB.bytes);
		}

		Connection = new SQLiteConnection(dbpath,SQLiteOpenFlags.ReadWrite,false);



    }

    void Start()
    {
        getranking();
    }

    public void getranking()
    {
        string mode;

        // Uses the same level mapping as the result screen: 1 is EASY, 2 is NOMAL, and anything
        // else is HARD.
        int level = PlayerPrefs.GetInt("level");
        if (level == 1)
        {
            mode = "EASY";

        }
        else if (level == 2)
        {
            mode = "NOMAL";

        }
        else
        {
            mode = "HARD";

        }

        // Both loops below enumerate this query separately, the first only to count rows and the
        // second to build the entries.
        var Ranking = Connection.Table<ranking>().Where(x => x.mode == mode && x.song_id == groupname).OrderByDescending(x => x.score);

        int i = 0;
        foreach (var rank in Ranking)
        {

            i++;
        }
        Vector2 sizetrans = parent.sizeDelta;
        // Rows sit 105 units apart, so 3 results give a content height of 315 and positions 0,
        // -105 and -210.
        sizetrans.y = 105 * i;
        parent.sizeDelta = sizetrans;
        Ranks = new List<Ranking_song_uicontroller>();

        int b = 0;
        foreach (var rank in Ranking)
        {
            GameObject newobj = Instantiate(RankPrefab);
            newobj.transform.SetParent(parent.transform);
            newobj.SetActive(true);


            RectTransform trans = newobj.GetComponent<RectTransform>();
            trans.localPosition = new Vector3(0, (105 * -b), 0);
            trans.anchorMax = new Vector2(50f, trans.anchorMax.y);


            Ranking_song_uicontroller ranking = newobj.GetComponent<Ranking_song_uicontroller>();
            // Ranks start at 1 and follow the descending score order, so the highest score is
            // shown as rank 1.
            ranking.textrank.text = (b + 1).ToString();
            ranking.textname.text = rank.name;
            // Any "#" in the group name is shown as a comma.
            ranking.textsong.text = groupname.Replace("#", ",");
            ranking.textscore.text = rank.score.ToString();
            Ranks.Add(ranking);
            b++;
        }
    }


    public void callclose()
    {
		SceneManager.LoadScene("Menu");
    }

    public void didUpdateSearchName(string name)
    {
        foreach (Ranking_song_uicontroller ran in Ranks)
        {
            Image bgimg = ran.GetComponent<Image>();

            // Only a whole name that matches, ignoring case, gets the tint. A partial name resets
            // the entry to white like any other mismatch.
            if (ran.textname.text.ToLower() == name.ToLower())
            {
                bgimg.color = searchTintColor;
            }
            else
            {
                bgimg.color = Color.white;
            }
            
        }
    }
}
