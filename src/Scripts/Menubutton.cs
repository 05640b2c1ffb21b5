/*
 * Handles main-menu clicks with 2D polygon colliders instead of UI buttons. Each left click is
 * turned into a world point and tested against each collider. Play opens the learn scene until
 * PlayerPrefs "learn" exists and Select_level after that. Right Command deletes the key so the
 * tutorial shows again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Menubutton : MonoBehaviour
{
    public PolygonCollider2D play_btn;
    public PolygonCollider2D tutorial_btn;
    public PolygonCollider2D Rank_btn;
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.RightCommand))
        {
            PlayerPrefs.DeleteKey("learn");
            Debug.Log("DELETE learn");
        }
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 mwp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (play_btn.OverlapPoint(mwp))
            {
                if (PlayerPrefs.HasKey("learn"))
                {
                    SceneManager.LoadScene("Select_level");
                }
                else
                    SceneManager.LoadScene("learn");
            }

            if(tutorial_btn.OverlapPoint(mwp)){
                SceneManager.LoadScene("learn");
            }
            if(Rank_btn.OverlapPoint(mwp)){
                SceneManager.LoadScene("Ranking_Select_Level");
            }
        }
    }
}
