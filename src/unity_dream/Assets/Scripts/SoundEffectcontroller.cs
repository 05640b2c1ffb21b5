/*
 * Plays a left or right effect clip whose volume follows a control value. While the volume is
 * above activeRange, it sets the score bonus whenever either of the first two playing tracks is
 * inside its effect window.
 */
using UnityEngine;

public class SoundEffectcontroller : MonoBehaviour
{

    public AudioSource audioSource;

    public AudioClip effectL;

    public AudioClip effectR;

    public float activeRange;

    bool useL;

    void Awake()
    {
        audioSource.clip = effectL;
        useL = true;
        audioSource.Play();
    }

    public void Adjusteffect(float value)
    {
        audioSource.volume = Mathf.Abs(value);

        // Values of 1 or more select the left clip and anything lower selects the right one. For
        // example, -0.8 plays the right clip at volume 0.8. A clip restarts only when the side
        // changes.
        if (value >= 1)
        {
            if (!useL)
            {
                audioSource.clip = effectL;
                useL = true;
                audioSource.Play();
            }

        }
        else
        {
            if (useL)
            {
                audioSource.clip = effectR;
                useL = false;
                audioSource.Play();
            }
        }
    }

    void Update()
    {

        BeatManager manager = BeatManager.instance;
        if (manager != null)
        {
            
                if (audioSource.volume > activeRange)
                {
                
                    ScoreManager.instance.effectbonus = (manager.songtracks[0].ineffectrange(manager.audiosources[0].time) || manager.songtracks[1].ineffectrange(manager.audiosources[1].time));
                }
                else
                {
                    ScoreManager.instance.effectbonus = false;
                }
        
        }

    }

}
