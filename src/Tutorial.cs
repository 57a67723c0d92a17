/*
 * Shows a swipeable tutorial of six screens, one at a time, and starts the first game. A
 * horizontal drag of more than 10 pixels moves between screens. The play button unpauses
 * GameManager, starts the game only on first play, saves that the tutorial was seen, and removes
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class Tutorial : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public bool bTouched;
    public Vector3 posFirst;
    public Vector3 posLast;
    public GameObject[] child;
    public int currentIndex;
    public Text timeLimit;
    public Text timeLimitClock;
    private void Awake()
    {
        currentIndex = 0;
        ShowScreen();

        timeLimit.text = GameManager.TimeSession.ToString();
        // The clock example reads one second under the session length, so 5 minutes shows 4:59.
        timeLimitClock.text = (GameManager.TimeSession - 1).ToString() + ":59";

    }
    public void OnPointerDown(PointerEventData eventData)
    {
        bTouched = true;
        posFirst = Input.mousePosition;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        if (bTouched)
        {
            posLast = Input.mousePosition;
            // Dragging left goes forward and dragging right goes back; moves of 10 pixels or less
            // are ignored.
            if (posLast.x < posFirst.x - 10)
                NextScreen();
            else if (posLast.x > posFirst.x + 10)
                PrevScreen();
            bTouched = false;
        }
    }
    public void NextScreen()
    {
        GameManager.soundManager.PlaySfx(SoundManager.SFX_CLICK);
        // The index stays within 0 to 5, matching the six screens ShowScreen toggles.
        if (currentIndex < 5)
        {
            currentIndex++;
            ShowScreen();
        }
    }
    public void PrevScreen()
    {
        GameManager.soundManager.PlaySfx(SoundManager.SFX_CLICK);
        if (currentIndex > 0)
        {
            currentIndex--;
            ShowScreen();
        }
    }
    public void OnClickPlay()
    {
        GameManager.soundManager.PlaySfx(SoundManager.SFX_CLICK);
        GameManager.GetInstance.bPause = false;
        // GameManager.Awake skips StartGame on first play, so the deal starts here; clearing the
        // flag also releases the time labels that were waiting.
        if (Global.bFirstPlaying)
            GameManager.GetInstance.StartGame();
        Global.bFirstPlaying = false;
        Global.SaveGameInfo();
        GameObject panelPopup = GameObject.Find("PanelCanvas").transform.Find("Panel_Tutorial").transform.gameObject;
        panelPopup.SetActive(false);
        Destroy(gameObject);
    }
    public void ShowScreen()
    {
        for (int i = 0; i < 6; i++)
        {
            // child must hold at least six entries.
            child[i].SetActive(i == currentIndex);
        }
    }
}
