/*
 * Describes one song as loaded from JSON: display data, mix-in and mix-out times for each partner
 * song, an end time and an effect window. The audio clip and cover are filled in at runtime.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Songnote{

	public string name;
	public string author;
	public string filename;
	public int bpm;

    public Songpair[] mixstarttimes;
    /// <summary>
    /// JsonUtility skips NonSerialized fields, so these are set only at runtime.
    /// </summary>
    [System.NonSerialized]
    public float current_mixstarttime;

    public Songpair[] mixendtimes;
    [System.NonSerialized]
    public float current_mixendtime;

    public float endtime;
    [System.NonSerialized]
    public AudioClip song;
    [System.NonSerialized]
    public Sprite cover;

    public float effectstarttime;
    public float effectendtime;

    /// <summary>
    /// Looks up the mix start paired with the other song's filename and takes the first match. If
    /// nothing matches, the value is 0.
    /// </summary>
    public void get_mixstarttime(Songnote other){
        current_mixstarttime = 0;
        foreach (Songpair pair in mixstarttimes)
        {
            if (pair.name == other.filename)
            {
                current_mixstarttime = pair.time;
                break;
            }
            
        }
    }

    public void get_mixendtime(Songnote other)
    {
        current_mixendtime = 0;
        foreach (Songpair pair in mixendtimes)
        {
            if (pair.name == other.filename)
            {
                current_mixendtime = pair.time;
                break;
            }
            
        }

    }

    public bool ineffectrange(float time){
        
            return ((time >= effectstarttime) && (time <= effectendtime));

    }
}


[System.Serializable]
public class Songpair
{
    public string name;
    public float time;
}
