/*
 * Moves a three-panel carousel (left, center, right) through one Animator float, "speed": goleft
 * plays it forward at 1 and goright backward at -1. The stop* methods set speed to 0 when the
 * current direction, and for two of them the page value, match. The show* methods reorder siblings
 * so the named panel draws in front.
 */
using UnityEngine;
using UnityEngine.UI;

public class Group_Animation : MonoBehaviour
{
    public GameObject left;
    public GameObject right;
    public GameObject center;

    public Animator anim;

    private bool isleft;
    /// <summary>
    /// Starts at 1 and is set to 3 only in stopafterleft; stopbeforeleft skips stopping on page 3,
    /// and stopbeforeright skips it on page 2.
    /// </summary>
    private int page;

    void Awake()
    {
        isleft = true;
        page = 1;
    }

    public void showleft()
    {
        // In a UI hierarchy the last sibling draws on top and the first sibling draws behind the
        // others.
        left.transform.SetAsLastSibling();
        right.transform.SetAsFirstSibling();
    }

    public void showright()
    {
        right.transform.SetAsLastSibling();
        center.transform.SetAsFirstSibling();
    }

    public void showcenter()
    {
        center.transform.SetAsLastSibling();
        left.transform.SetAsFirstSibling();
    }

    public void stopbeforeleft()
    {
        if(!isleft && page != 3)
            anim.SetFloat("speed", 0);
    }

    public void stopatleft()
    {
    }

    public void stopafterleft()
    {
        if (isleft)
        {
            page = 3;
            anim.SetFloat("speed", 0);
        }
    }

    public void stopbeforeright()
    {
        if (!isleft && page != 2){
            anim.SetFloat("speed", 0);
        }
    }

    public void stopatright()
    {
    }

    public void stopafterright()
    {
        if (isleft){
            anim.SetFloat("speed", 0);
        }
    }

    public void stopbeforecenter()
    {
        if (!isleft){
            anim.SetFloat("speed", 0);
        }
    }

    public void stopatcenter()
    {
    }

    public void stopaftercenter()
    {
        if (isleft){
            anim.SetFloat("speed", 0);
        }
    }

    public void goleft()
    {
        isleft = true;
        anim.SetFloat("speed", 1);
    }

    public void goright()
    {
        isleft = false;
        anim.SetFloat("speed", -1);
    }


}
