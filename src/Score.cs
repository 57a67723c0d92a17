/*
 * Animates one floating score popup: Create sets its text, colour and start point, and the Move
 * coroutine flies it toward the score text. When the flight ends, the popup adds its amount to
 * GameManager.iScore, restarts the score counter and destroys itself, so a score reaches the total
 * only when its popup finishes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Score : MonoBehaviour
{
    Transform tr;
    int iAmount;

    bool isFromScoreText;

    Color originColor;

    Vector3 pos1;
    Vector3 pos2;
    Vector3 pos3;

    Text text;
    Text child;

    public void Awake()
    {
        tr = transform;
    }

    public void Create(Vector2 _pos, int _amount, bool localPos = true, bool _isFromScoreText = false)
    {
		GameManager.soundManager.PlaySfx (SoundManager.SFX_SCORING);

        iAmount = _amount;
        isFromScoreText = _isFromScoreText;

        pos1 = _pos;
        // pos3 lies just right of the score text, and pos2 sits at the stock's x on the score
        // text's row, where the two-step flight turns.
        pos3 = GameManager.GetInstance.txtScore.transform.position;
        pos3.x = pos3.x + 5;
        pos2 = new Vector3(GameBoard.GetInstance.trStock.position.x, pos3.y, GameBoard.GetInstance.trStock.position.z);

        tr.SetParent(GameManager.GetInstance.timeBoard.transform);

        text = GetComponent<Text>();
        child = text.transform.Find("Text").GetComponent<Text>();

        // Negative amounts turn the child text red and start at the score text when fromScoreText
        // is set. Positive ones start at pos2 in that case, and otherwise both start at the given
        // position.
        if (iAmount < 0)
        {
            if (isFromScoreText)
            {
                transform.position = GameManager.GetInstance.txtScore.transform.position;
            }
            else
            {
                transform.position = pos1;
            }

            child.color = Color.red;
        }
        else
        {
            if (isFromScoreText)
            {
                transform.position = pos2;
            }
            else
            {
                transform.position = pos1;
            }
        }

        // Positive amounts get a plus sign, while zero and negatives use the number's own text, so
        // 40 shows +40 and -90 shows -90.
        string strText = ((iAmount > 0) ? "+" : string.Empty) + iAmount;
        text.text = strText;
        child.text = strText;

        tr.SetSiblingIndex(500);
        // The popup starts three times larger and shrinks to 0.85 during the first step.
        tr.localScale = new Vector3(3, 3, 1);

        StartCoroutine("Move");
    }

    IEnumerator Move()
    {
        float time = 0.5f;
        Vector3 scale = new Vector3(0.85f, 0.85f, 1);
        // Positive popups from the score text fly straight to pos3, and all others go to pos2
        // first.
        Vector3 pos = (isFromScoreText && iAmount > 0) ? pos3 : pos2;

        iTween.MoveTo(this.gameObject, iTween.Hash("position", pos, "islocal", false, "easetype", iTween.EaseType.easeInSine, "time", time));
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", scale, "time", time, "easeType", iTween.EaseType.easeInSine));

        Color clr1 = text.color;
        Color clr2 = child.color;
        // Alpha starts at 0.5 and rises 0.05 every tenth of the step, reaching 1.0 after ten
        // steps.
        clr1.a=0.5f;
        clr2.a=0.5f;
        text.color = clr1;
        child.color = clr2;

        for(int i=0;i<10;i++){
            clr1.a+=0.05f;
            clr2.a+=0.05f;
            text.color = clr1;
            child.color = clr2;
            yield return new WaitForSeconds(time/10);
        }

        //correction 
        tr.position = pos;
        tr.localScale = scale;

        // Popups that started at the given position take a second 1 s flight to pos3 and fade back
        // to 0.5 alpha.
        if (!isFromScoreText)
        {
            time = 1f;
            iTween.MoveTo(this.gameObject, iTween.Hash("position", pos3, "islocal", false, "easetype", iTween.EaseType.easeOutCirc, "time", time));

            clr1 = text.color;
            clr2 = child.color;
            text.color = clr1;
            child.color = clr2;

            for(int i=0;i<10;i++){
                clr1.a-=0.05f;
                clr2.a-=0.05f;

                text.color = clr1;
                child.color = clr2;
                yield return new WaitForSeconds(time/10);
            }
            tr.position = pos3;
        }

        GameManager.GetInstance.iScore += iAmount;

        if (GameManager.GetInstance.bScoreCounting)
        {
            GameManager.GetInstance.StopCoroutine("ScoreCounter");
        }
        GameManager.GetInstance.StartCoroutine("ScoreCounter");

        Remove();
    }

    public void Remove()
    {
        // AnimScore's object is switched off and on again each time a popup lands, before this
        // popup is destroyed.
        AnimScore.animScore.gameObject.SetActive(false);
        AnimScore.animScore.gameObject.SetActive(true);
        Destroy(this.gameObject);
    }
}
