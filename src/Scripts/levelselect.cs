/*
 * callE, callN and callH store level 1, 2 and 3 in PlayerPrefs "level", then load the scene named
 * in nextscene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class levelselect : MonoBehaviour
{
    public string nextscene;

    public void callE(){
        PlayerPrefs.SetInt("level", 1);
        SceneManager.LoadScene(nextscene);
    }

    public void callN(){
        PlayerPrefs.SetInt("level", 2);
        SceneManager.LoadScene(nextscene);
    }

    public void callH(){
        PlayerPrefs.SetInt("level", 3);
        SceneManager.LoadScene(nextscene);
    }
}
