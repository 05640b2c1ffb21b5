/*
 * Shows the final score that the previous scene saved. insertName then stores a ranking row for
 * the current song in a local SQLite database and fills up to five rank slots with that song's
 * highest scores. Awake reads SCORE and SONG_ID from PlayerPrefs and opens the connection that
 * insertName uses, so Awake has to run before insertName.
 */
using UnityEngine;
using SQLite4Unity3d;
using SQLite;
using System.Linq;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.IO;

public class ResultManager : MonoBehaviour {

    public static ResultManager instance;
    public Text ScoreText;
    public RankingUI_Controller[] rankui;
    public GameObject Uiname;
    public InputField Inputname;
    float score;
    string songId;

    SQLiteConnection Connection;



    void Awake() {
        instance = this;
        score = PlayerPrefs.GetFloat("SCORE");
        songId = PlayerPrefs.GetString("SONG_ID");
        
        string dbname = "GameDJ.db";
        string dbpath = string.Format("{0}/{1}", Application.persistentDataPath, dbname);
        // If no database file is in the persistent data path yet, the copy bundled in the app's
        // assets is read through a jar URL and written there. The empty loop blocks until that
        // read is done.
        if (!File.Exists(dbpath))
        {
            WWW loadDB = new WWW ("jar:file://" + Application.dataPath + "!/assets/" + dbname);
            while (!loadDB.isDone) {}
            File.WriteAllBytes(dbpath,loadDB.bytes);
        }
       
        Connection = new SQLiteConnection(dbpath,SQLiteOpenFlags.ReadWrite,false);
        

    }

    void Start() {
        // The "#" format rounds to a whole number and prints zero as an empty string, e.g. 12.6
        // shows as 13.
        ScoreText.text = score.ToString("#");


    }


    public void calldone()
    {
        SceneManager.LoadScene("Menu");
    }

    public void insertName() {

        var data = new ranking();
        data.song_id = songId;
        data.name = Inputname.text;
        data.score = (int)score;

        // Level 1 maps to EASY and 2 maps to NOMAL. Any other value maps to HARD, including the 0
        // returned when the key was never set.
        int level = PlayerPrefs.GetInt("level");
        if (level == 1)
        {
            data.mode = "EASY";


        }
        else if (level == 2)
        {
            data.mode = "NOMAL";


        }
        else
        {
            data.mode = "HARD";

        }
        data.playtime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        Connection.Insert(data);

        var Ranking = Connection.Table<ranking>().Where(x => x.song_id == this.songId).OrderByDescending(x => x.score);

        int i = 1;
        foreach (var rank in Ranking) {
            if (i <= 5) {
                rankui[i - 1].textrank.text = i.ToString();
                rankui[i - 1].textname.text = rank.name;
                rankui[i - 1].textscore.text = rank.score.ToString();
            }
            i++;
        }

        Uiname.SetActive(false);
    }


}

/// <summary>
/// One row of the ranking table, written by insertName and read by the ranking screen.
/// </summary>
public class ranking
{
    public string song_id { get; set; }
    public string name { get; set; }
    public int score { get; set; }
    public string mode { get; set; }
    public string playtime { get; set; }
}
