/*
 * Number keys 1–4 send the notes "1"–"4". hitnote casts a ray from the object's local position
 * along its forward axis and calls hited on every Note-tagged collider it hits, so only notes with
 * a matching string are removed.
 */
using UnityEngine;

public class hitcontroller : MonoBehaviour
{
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha1)){
            hitnote("1");
        }
        if (Input.GetKeyDown(KeyCode.Alpha2)){
            hitnote("2");
        }
        if (Input.GetKeyDown(KeyCode.Alpha3)){
            hitnote("3");
        }
        if (Input.GetKeyDown(KeyCode.Alpha4)){
            hitnote("4");
        }
    }

    public void hitnote(string note)
    {
        RaycastHit[] hits = Physics.RaycastAll(transform.localPosition, transform.forward, Mathf.Infinity);
        
        foreach(RaycastHit hit in hits)
        {
            if (hit.collider.gameObject.tag == "Note"){
                // Every Note-tagged collider needs a BeatMove, or beat is null here.
                BeatMove beat = hit.collider.gameObject.GetComponent<BeatMove>();
                beat.hited(note);
            }
        }
    }
}
