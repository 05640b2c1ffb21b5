/*
 * Slides a note left in local space at beatspeed units per second. hited destroys the note only
 * when the given string equals its note field and ignores other strings.
 */
using UnityEngine;

public class BeatMove : MonoBehaviour
{
    public float beatspeed;
    public string note;

    private bool alive;

    void Awake()
    {
        alive = true;
    }
    private void Update()
    {
        if(alive)
            transform.localPosition = transform.localPosition + Vector3.left * Time.deltaTime * beatspeed;
    }

    public void hited(string note)
    {
        if(note != this.note)
            return;
        alive = false;
        Destroy(this.gameObject);
    }
}
