/*
 * Spins a CD image about its local Z axis at speed degrees per second while isplay is set;
 * rotateForward and rotateBackward nudge it by range × speed degrees when a deck is scrubbed.
 */
using UnityEngine;

public class CDRotation : MonoBehaviour
{
    public bool isplay;
    public float speed;

    private void Update()
    {
        if(isplay)
            transform.localEulerAngles = transform.localEulerAngles + Vector3.forward * speed * Time.deltaTime;
    }

    public void doplay()
    {
        isplay = true;
    }

    public void dostop()
    {
        isplay = false;
    }

    public void rotateForward(float range)
    {
        transform.localEulerAngles = transform.localEulerAngles + Vector3.forward * range * speed;
    }

    public void rotateBackward(float range)
    {
        transform.localEulerAngles = transform.localEulerAngles - Vector3.forward * range * speed;
    }
}
