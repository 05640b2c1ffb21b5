/*
 * Keeps the running score and the combo multiplier. addScore turns each hit's timing value into a
 * base score, multiplies it by combo, and adds a doubled base score while effectbonus is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour
{

    public static ScoreManager instance;

    [HideInInspector]public float perfectpoint = 0.5f;

    public float score;

    public Text scoreText;

    public float combo;

    public Image combogauge;

    public bool effectbonus;

    void Awake()
    {
        instance = this;
        score = 0;
        combo = 1;
        effectbonus = false;
    }

    void Update()
    {
        scoreText.text = "";
    }


    public void addScore(float newscore)
    {

        float addscore = 0;
        if(newscore >= perfectpoint){

            addscore = 2;
        }else if(newscore <= 0.01f)
        {
            addscore = -0.5f;
            combo = 1;
        }else{
            addscore = 1.5f;
        }

        score += addscore * combo;

        if (effectbonus)
        {
            score += (addscore * 2);
        }
        // A perfect hit adds 2/3000 to the gauge, so about 1500 perfect hits in a row fill it. A
        // full gauge resets to empty and raises combo by one, while a miss subtracts from the
        // gauge.
        combogauge.fillAmount += addscore / 3000.0f;
        if(combogauge.fillAmount > 0.999f){
            combogauge.fillAmount = 0;
            combo += 1;

        }

    }
}
