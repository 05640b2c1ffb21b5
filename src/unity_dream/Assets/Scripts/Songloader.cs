/*
 * Parses every song description from JSON text assets when it wakes. loadsong returns the
 * descriptions whose file names were requested, each given the audio clip and cover sprite at the
 * same index as its JSON asset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class SongGroup
{

    public string name;
    public string image;
    public string text;
    public string[] songs;
}

public class Songloader : MonoBehaviour
{
    public TextAsset[] songbook;
    public AudioClip[] songfile;
    public Sprite[] songcover;
    Songnote[] songnotebook;

    void Awake()
    {
        songnotebook = new Songnote[songbook.Length];

        for (int i = 0; i < songbook.Length; i++)
        {
            songnotebook[i] = JsonUtility.FromJson<Songnote>(songbook[i].text);
        }
    }

    public Songnote[] loadsong(string[] songnames)
    {
        List<Songnote> songs = new List<Songnote>();
        // Results follow the order of songnames. A name with no match is skipped, so the array can
        // be shorter than the request.
        foreach (string name in songnames)
        {

            for (int i = 0; i < songnotebook.Length; i++)
            {

                if (songnotebook[i].filename == name)
                {
                    // Songnote is a class, so setting song and cover changes the stored
                    // description itself.
                    Songnote newsong = songnotebook[i];
                    newsong.song = songfile[i];
                    newsong.cover = songcover[i];
                    songs.Add(newsong);
                }

            }
        }

        return songs.ToArray();
    }

}
