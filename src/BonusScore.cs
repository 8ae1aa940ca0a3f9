/*
 * Fades a score popup's Text and Outline from opaque to clear over tTime seconds after each
 * enable, then deactivates it. OnEnable resets the timer and caches both colors, and SetScore
 * fills in the label.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusScore : MonoBehaviour
{
    public int bonusScore = 1;//추가스코어
    public float tTime = 1f;//유지시간

    float cTime;
    Text myText;
    Outline myOutline;
    Color txtColor;
    Color olColor;

    private void OnEnable()
    {
        myText = GetComponent<Text>();
        myOutline = GetComponent<Outline>();
        txtColor = myText.color;
        olColor = myOutline.effectColor;

        cTime = 0f;
    }

    public void SetScore(int m_score)//점수 세팅 해주기
    {
        myText = GetComponent<Text>();
        myText.text = "+"+ m_score.ToString() + " PURRFECT";
    }

    private void Update()
    {
        cTime += Time.deltaTime;
        // Alpha falls linearly with elapsed time; with tTime 1 and cTime 0.25, alpha is 0.75.
        txtColor.a = (tTime - cTime) / tTime;
        olColor.a = (tTime-cTime) / tTime;

        myText.color = txtColor;
        myOutline.effectColor = olColor;

        if (cTime > tTime)//지정된 시간이 지나가면 없애주기
        {
            gameObject.SetActive(false);
        }
    }

}
