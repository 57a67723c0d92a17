/*
 * Runs one timed solitaire session in the game scene. Awake loads saved settings and resets
 * passes, score, undo and the clock, can pick a random background, and then either opens the
 * tutorial or asks GameBoard to deal. The clock starts only when the finished deal calls
 * CounterTime. CounterTime ticks iTime down once a second and sends each value through UpdateTime,
 * which refreshes the label and announces thresholds. Button handlers and popups share bPause,
 * bGameActive and bGameSuccess, which gate input and freeze the clock, and the session endings
 * shown here pass through ShowGameOver, which hands score and time bonus to GameOverManager and
 * loads the result scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class GameManager : MonoBehaviour
{
    // _Public
    public static int TimeSession = 5;
    public static bool RandomThemeEnabled = true;
    public static bool ForceAce = true;
    // _Inspector
    public GameObject prefabTutorial;
    public Image txtLeftTimeBackground;
    public Text prefabTxtLeftTime;
    public Score prefabTxtScore;
    public SoundManager prefabSound;
    /// <summary>
    /// Set from prefabSound in Awake; other classes reach audio through this static, so it is
    /// usable only after a GameManager has woken.
    /// </summary>
    public static SoundManager soundManager;

    /// <summary>
    /// Labels ShowLeftTime can slide across the time board; the last three also pause play and end
    /// the session once their animation finishes.
    /// </summary>
    public enum TimeLabelEvent
    {
        TIME_9_MINUTES,
        TIME_8_MINUTES,
        TIME_7_MINUTES,
        TIME_6_MINUTES,
        TIME_5_MINUTES,
        TIME_4_MINUTES,
        TIME_3_MINUTES,
        TIME_2_MINUTES,
        TIME_1_MINUTES,
        TIME_30_SECONDS,
        TIME_10_SECONDS,
        TIME_GAME_OVER,
        TIME_IS_UP,
        TIME_CONGRATULATION,
    }
    public static GameManager instance;
    /// <summary>
    /// Falls back to a scene search when instance is unset, and returns null if no GameManager
    /// exists.
    /// </summary>
    public static GameManager GetInstance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(GameManager)) as GameManager;
                if (instance == null)
                {
                    return null;
                }
            }
            return instance;
        }
    }

    public bool bGameActive;
    public bool bPause;
    public bool bGameSuccess;

    public int iScore;
    /// <summary>
    /// Score currently shown on screen; ScoreCounter moves it toward iScore so the label counts up
    /// instead of jumping.
    /// </summary>
    private int iScoreFrom;
    public bool bScoreCounting;

    public int iUndo;
    public Image imgEffectOn;
    public Image imgEffectOff;
    public Image imgTimeRed;
    public Image imgTimeWhite;
    public GameObject timeBoard;

    public Button btnUndo;

    public Canvas canvas;
    private GameObject panelPopup;

    public Text txtTime;
    public Text txtScore;

    public int iTime = 300;
    public Camera MainCamera;
    public Text txtFreePasses;
    public Text txtPasses;
    public Image[] background;
    public Sprite[] backgrounds;
    public int iFreePasses = 3;
    private void Awake()
    {
        Application.targetFrameRate = 60;
        // Assigned here so GetInstance needs no scene search for any caller after this Awake.
        instance = this;
        Global.ReadGameInfo();
        bPause = false;
        bGameActive = false;
        bGameSuccess = false;
        imgEffectOn.enabled = Global.bEffect;
        imgEffectOff.enabled = !Global.bEffect;
        Global.SCENE_ID = 1;
        soundManager = prefabSound;
        soundManager.PlayMusic();

        iFreePasses = 3;
        UpdateFreePasses(iFreePasses);

        iScore = 0;
        UpdateScore(iScore);
        iScoreFrom = 0;
        bScoreCounting = false;

        iUndo = 0;
        UpdateUndo(iUndo);
        iTime = 60 * TimeSession;
        // With the default 300 this call hits the five-minute threshold, so the opening label is
        // queued now; ShowLeftTime holds it until the tutorial closes.
        UpdateTime(iTime);

        //Random theme
        if (RandomThemeEnabled && SkillzCrossPlatform.IsMatchInProgress())
        {
            Debug.Log("SkillzCrossPlatform.Random: Get random backgground");
            // Modulo keeps the pick inside the sprite array, so with three sprites a roll of 742
            // selects index 1; the same sprite then goes on every background image.
            Sprite m_RandomSprite = backgrounds[SkillzCrossPlatform.Random.Range(0, 1000) % backgrounds.Length];
            
            foreach (Image m_Img in background)
            {
                m_Img.sprite = m_RandomSprite;
            }
        }
        // On first play the tutorial opens instead, and Tutorial.OnClickPlay calls StartGame
        // later.
        if (Global.bFirstPlaying)
        {
            ShowTutorial();
        }
        else
        {
            StartGame();
        }
    }

    /// <summary>
    /// With no free passes left, both labels switch to the point cost Global.PASS_SCORE and
    /// "POINTS"; otherwise 3 shows "3 FREE" with "PASSES" and 1 shows "1 FREE" with "PASS".
    /// </summary>
    public void UpdateFreePasses(int passes)
    {
        iFreePasses = passes;

        if(iFreePasses == 0)
        {
            txtFreePasses.text = Global.PASS_SCORE.ToString();
        }
        else
        {
            txtFreePasses.text = passes.ToString() + " FREE";
        }
        if (iFreePasses == 0)
            txtPasses.text = "POINTS";
        else if (iFreePasses == 1)
            txtPasses.text = "PASS";
        else
            txtPasses.text = "PASSES";
    }
    public void UpdateUndo(int undo)
    {
        iUndo = undo;
        // With no undos left, both the graphic and the Button component are disabled, so the
        // button is hidden and ignores clicks.
        if (undo == 0)
        {
            btnUndo.GetComponent<Image>().enabled = false;
            btnUndo.enabled = false;
        }
        else
        {
            btnUndo.enabled = true;
            btnUndo.GetComponent<Image>().enabled = true;
        }
    }
    public void UpdateScore(int score)
    {
        txtScore.text = score.ToString();
    }
    public void UpdateTime(int time)
    {
        // Minutes appear only from 60 seconds up: 125 renders as 2:05, while 45 renders as :45.
        txtTime.text = (time > 59 ? (time / 60).ToString("0:") : ":") + (time % 60).ToString("00");

        // Only exact threshold values fire, so each label plays once as the countdown passes it;
        // the branch at 60 also turns the timer red for the final minute.
        if (time == 540)
            StartCoroutine("ShowLeftTime", TimeLabelEvent.TIME_9_MINUTES);
        else if (time == 480)
            StartCoroutine("ShowLeftTime", TimeLabelEvent.TIME_8_MINUTES);
        else if (time == 420)
            StartCoroutine("ShowLeftTime", TimeLabelEvent.TIME_7_MINUTES);
        else if (time == 360)
            StartCoroutine("ShowLeftTime", TimeLabelEvent.TIME_6_MINUTES);
        else if (time == 300)
            StartCoroutine("ShowLeftTime", TimeLabelEvent.TIME_5_MINUTES);
        else if (time == 240)
            StartCoroutine("ShowLeftTime", TimeLabelEvent.TIME_4_MINUTES);
        else if (time == 180)
        {
            // From three minutes down, each announcement also plays the stopwatch sound.
            soundManager.PlaySfx(SoundManager.SFX_STOPWATCH);
            StartCoroutine("ShowLeftTime", TimeLabelEvent.TIME_3_MINUTES);
        }
        else if (time == 120)
        {
            soundManager.PlaySfx(SoundManager.SFX_STOPWATCH);
            StartCoroutine("ShowLeftTime", TimeLabelEvent.TIME_2_MINUTES);
        }
        else if (time == 60)
        {
            soundManager.PlaySfx(SoundManager.SFX_STOPWATCH);
            StartCoroutine("ShowLeftTime", TimeLabelEvent.TIME_1_MINUTES);
            txtTime.color = Color.red;
            imgTimeRed.enabled = true;
            imgTimeWhite.enabled = false;

        }
        else if (time == 30)
        {
            soundManager.PlaySfx(SoundManager.SFX_STOPWATCH);
            StartCoroutine("ShowLeftTime", TimeLabelEvent.TIME_30_SECONDS);
        }
        else if (time == 10)
        {
            soundManager.PlaySfx(SoundManager.SFX_STOPWATCH);
            StartCoroutine("ShowLeftTime", TimeLabelEvent.TIME_10_SECONDS);
        }
    }
    private void ShowTutorial()
    {
        // Refusing while paused keeps the tutorial from opening twice or over another popup.
        if (bPause)
            return;
        bPause = true;
        // Uses a local rather than the panelPopup field, so OnClickContinue and OnClickResume do
        // not hide it; Tutorial.OnClickPlay closes this panel itself.
        GameObject panelPopup = GameObject.Find("PanelCanvas").transform.Find("Panel_Tutorial").gameObject;

        GameObject obj = Instantiate(prefabTutorial);
        obj.transform.SetParent(panelPopup.transform);
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = new Vector3(0, 0);
        panelPopup.SetActive(true);
    }
    public void StartGame()
    {
        soundManager.PlaySfx(SoundManager.SFX_GAMESTART);
        // Dealing begins after one second; the clock is started later by the tableau once the deal
        // is done.
        GameBoard.GetInstance.Invoke("CreateNewGame", 1);
    }
    public void OnClickPause()
    {
        if (bGameSuccess)
            return;
        if (!bGameActive)
            return;
        soundManager.PlaySfx(SoundManager.SFX_CLICK);
        bPause = true;
        // The pause button opens the end panel, not Panel_Pause, which ShowPausePopup uses.
        panelPopup = GameObject.Find("PanelCanvas").transform.Find("Panel_End").gameObject;
        panelPopup.SetActive(true);
    }
    public void OnClickTutorial()
    {
        if (!bGameActive)
            return;
        soundManager.PlaySfx(SoundManager.SFX_CLICK);
        if (bPause || bGameSuccess)
            return;
        ShowTutorial();
    }
    public void OnClickContinue()
    {
        soundManager.PlaySfx(SoundManager.SFX_CLICK);
        if (panelPopup != null)
            panelPopup.SetActive(false);
        panelPopup = null;
        bPause = false;
        // Re-running UpdateTime refreshes the text; if iTime sits exactly on a threshold below
        // four minutes, it also replays that announcement.
        if (iTime < 240)
            UpdateTime(iTime);
    }
    public void OnClickEnd()
    {
        // Raises Card.iCanTouch, the same counter Distribute raises for the length of the deal,
        // before the session ends.
        Card.iCanTouch++;
        soundManager.PlaySfx(SoundManager.SFX_CLICK);
        if (panelPopup != null)
            panelPopup.SetActive(false);
        panelPopup = null;
        ShowGameOver(true);
    }
    public void OnClickAudio()
    {
        soundManager.PlaySfx(SoundManager.SFX_CLICK);
        Global.bEffect = !Global.bEffect;
        Global.SaveGameInfo();

        imgEffectOn.enabled = Global.bEffect;
        imgEffectOff.enabled = !Global.bEffect;
        soundManager.UpdateSoundState(Global.bEffect);
    }

    public void OnClickPasses()
    {
        soundManager.PlaySfx(SoundManager.SFX_CLICK);
        if (!bGameActive || bPause || bGameSuccess)
            return;
        if (GameBoard.GetInstance.pileMoving.isActive)
            return;
        // Pass is told whether this pass is free; a false result means no pass happened, so
        // neither the count nor the label changes.
        if (!GameBoard.GetInstance.Pass(iFreePasses > 0))
            return;
        if (iFreePasses > 0)
            iFreePasses--;
        // The label is refreshed one second later by UpdatePasses rather than right away.
        StartCoroutine("UpdatePasses");
    }
    public void OnClickResume()
    {
        soundManager.PlaySfx(SoundManager.SFX_CLICK);
        if (panelPopup != null)
            panelPopup.SetActive(false);
        panelPopup = null;
        bPause = false;
    }
    public void ShowPausePopup()
    {
        // Ignored when another popup already holds the pause or the game is won.
        if (bGameSuccess || bPause)
            return;
        bPause = true;
        panelPopup = GameObject.Find("PanelCanvas").transform.Find("Panel_Pause").gameObject;
        panelPopup.SetActive(true);
    }
    public void OnClickAddBonus()
    {
        soundManager.PlaySfx(SoundManager.SFX_CLICK);
        if (panelPopup != null)
            panelPopup.SetActive(false);
        panelPopup = null;
        ShowGameOver(false);
    }
    public void ShowBonusPopup()
    {
        // The bonus is added at once, and restarting ScoreCounter makes the label count up from
        // whatever it currently shows; starting it by name is what lets StopCoroutine with the
        // same string halt the earlier run.
        iScore += 1000;
        if (bScoreCounting)
            StopCoroutine("ScoreCounter");
        StartCoroutine("ScoreCounter");
        panelPopup = GameObject.Find("PanelCanvas").transform.Find("Panel_Congrats").gameObject;
        panelPopup.SetActive(true);
    }
    private IEnumerator UpdatePasses()
    {
        yield return new WaitForSeconds(1);

        UpdateFreePasses(iFreePasses);
    }
    public void OnClickUndo()
    {
        soundManager.PlaySfx(SoundManager.SFX_CLICK);
        // Undo runs as a coroutine on GameBoard and is refused while a pile is still moving.
        if (!bGameActive || bPause || bGameSuccess || !GameBoard.GetInstance.bUndoActive)
            return;
        if (GameBoard.GetInstance.pileMoving.isActive)
            return;
        GameBoard.GetInstance.StartCoroutine("Undo");
    }
    public void ShowHelp(int tag)
    {
        bPause = true;
        panelPopup = canvas.transform.Find("Panel_Info").transform.gameObject;
        panelPopup.SetActive(true);
        // Tag 6 shows the bomb help and tag 7 the 2x help; any other tag opens the panel with
        // neither shown.
        panelPopup.transform.Find("popupBomb").transform.gameObject.SetActive(tag == 6);
        panelPopup.transform.Find("popup2x").transform.gameObject.SetActive(tag == 7);
    }
    private IEnumerator ShowLeftTime(TimeLabelEvent symbol)
    {
        Text txtLeftTime = Instantiate(prefabTxtLeftTime);
        txtLeftTime.transform.SetParent(timeBoard.transform);
        // The label starts 700 units left of centre; TIME_IS_UP sits 100 units higher and is drawn
        // larger.
        txtLeftTime.transform.localPosition = new Vector3(-700, (symbol == TimeLabelEvent.TIME_IS_UP) ? 100 : 0, 0);
        txtLeftTime.transform.localScale = Vector3.one;
        string str = string.Empty;
        switch (symbol)
        {
            case TimeLabelEvent.TIME_9_MINUTES:
                str = "9 MINUTES LEFT";
                break;
            case TimeLabelEvent.TIME_8_MINUTES:
                str = "8 MINUTES LEFT";
                break;
            case TimeLabelEvent.TIME_7_MINUTES:
                str = "7 MINUTES LEFT";
                break;
            case TimeLabelEvent.TIME_6_MINUTES:
                str = "6 MINUTES LEFT";
                break;
            case TimeLabelEvent.TIME_5_MINUTES:
                str = "5 MINUTES LEFT";
                break;
            case TimeLabelEvent.TIME_4_MINUTES:
                str = "4 MINUTES LEFT";
                break;
            case TimeLabelEvent.TIME_3_MINUTES:
                str = "3 MINUTES LEFT";
                break;
            case TimeLabelEvent.TIME_2_MINUTES:
                str = "2 MINUTES LEFT";
                break;
            case TimeLabelEvent.TIME_1_MINUTES:
                str = "1 MINUTE LEFT";
                break;
            case TimeLabelEvent.TIME_30_SECONDS:
                str = "30 SECONDS LEFT";
                break;
            case TimeLabelEvent.TIME_10_SECONDS:
                str = "10 SECONDS LEFT";
                break;
            case TimeLabelEvent.TIME_GAME_OVER:
                str = "GAME OVER";
                break;
            case TimeLabelEvent.TIME_IS_UP:
                str = "TIME IS UP!";
                break;
            case TimeLabelEvent.TIME_CONGRATULATION:
                str = "CONGRATULATIONS!";
                break;
        }
        // Ending labels pause play at once, which stops CounterTime's decrement and blocks input
        // while the label plays out.
        if(symbol == TimeLabelEvent.TIME_IS_UP || symbol == TimeLabelEvent.TIME_GAME_OVER || symbol == TimeLabelEvent.TIME_CONGRATULATION)
        {
            bPause = true;
        }
        txtLeftTime.text = str;
        if (symbol == TimeLabelEvent.TIME_30_SECONDS ||
            symbol == TimeLabelEvent.TIME_10_SECONDS ||
            symbol == TimeLabelEvent.TIME_IS_UP ||
            symbol == TimeLabelEvent.TIME_GAME_OVER)
        {
            txtLeftTime.color = Color.red;
            if (symbol == TimeLabelEvent.TIME_IS_UP)
                txtLeftTime.fontSize = 90;
        }
        // The background is hidden instantly, and the label then waits while the first-play
        // tutorial is open, so queued announcements appear only after it closes.
        txtLeftTimeBackground.CrossFadeAlpha(0, 0f, false);
        while (Global.bFirstPlaying)
            yield return null;
        yield return null;
        txtLeftTimeBackground.CrossFadeAlpha(1, 0.3f, false);
        Vector3 posTarget = new Vector3(0, (symbol == TimeLabelEvent.TIME_IS_UP) ? 100 : 0, 0);
        iTween.MoveTo(txtLeftTime.gameObject, iTween.Hash("position", posTarget, "islocal", true, "easetype", iTween.EaseType.easeInSine, "time", 0.5f));
        // Slides in over 0.5 s, holds for three seconds, then slides off past the right edge of
        // the screen before being destroyed.
        yield return new WaitForSeconds(3);
        txtLeftTimeBackground.CrossFadeAlpha(0, 0.3f, false);
        posTarget = new Vector3(Screen.width + 700, (symbol == TimeLabelEvent.TIME_IS_UP) ? 100 : 0, 0);
        iTween.MoveTo(txtLeftTime.gameObject, iTween.Hash("position", posTarget, "islocal", true, "easetype", iTween.EaseType.easeInSine, "time", 0.5f));
        yield return new WaitForSeconds(0.5f);
        Destroy(txtLeftTime.gameObject);
        if (symbol == TimeLabelEvent.TIME_IS_UP || symbol == TimeLabelEvent.TIME_GAME_OVER || symbol == TimeLabelEvent.TIME_CONGRATULATION)
        {
            // TIME_CONGRATULATION ends as a win, the other two as a loss.
            ShowGameOver(symbol != TimeLabelEvent.TIME_CONGRATULATION);
        }
    }
    private IEnumerator CounterTime()
    {
        // The game is marked active only once the clock starts, so the pause, tutorial, pass and
        // undo buttons do nothing during the deal.
        bGameActive = true;
        while (iTime > 0)
        {
            yield return new WaitForSeconds(1);
            // A paused or won game still waits each second but skips the decrement, so pausing
            // stops the clock without ending the loop.
            if (bPause || bGameSuccess)
            {
                continue;
            }
            iTime--;
            UpdateTime(iTime);
        }

        // Reached only when iTime hits zero; the time-up label then ends the session.
        StartCoroutine("ShowLeftTime", TimeLabelEvent.TIME_IS_UP);
    }
    private IEnumerator ScoreCounter()
    {
        bScoreCounting = true;
        float tempPer = 0f;
        // Each step moves the shown value a growing fraction of the remaining gap, easing toward
        // the target: going from 0 to 1000, the first steps show 100 and then 280.
        while (tempPer < 1f)
        {
            tempPer += 0.1f;
            iScoreFrom = (int)Mathf.Lerp(iScoreFrom, iScore, tempPer);
            UpdateScore(iScoreFrom);
            yield return new WaitForSeconds(0.033f);
        }
        // Snaps to the exact score, since truncation inside the loop can leave the label short.
        iScoreFrom = (int)iScore;
        UpdateScore(iScoreFrom);
        bScoreCounting = false;
    }
    
    public void ShowGameOver(bool isGameover)
    {
        // True marks a loss or a player-ended game, false a win; GameOverManager reads it in the
        // next scene.
        GameOverManager.isGameOver = isGameover;
        // Pausing here freezes the clock and input during the short delay before the scene change.
        bPause = true;
        StartCoroutine("GameOver");
    }
    private IEnumerator GameOver()
    {
        // Stops AppManager's Counter coroutine if it is running, before the board is released.
        if(AppManager.GetInstance.isCounting)
        {
            AppManager.GetInstance.StopCoroutine("Counter");
        }
        yield return new WaitForSeconds(0.1f);
        GameBoard.GetInstance.ReleaseGameObjects();
        // Results are passed through GameOverManager statics because loading the new scene
        // discards this one.
        GameOverManager.timebonus = GameBoard.GetInstance.CalculateTimeBonus();
        GameOverManager.score = (int)iScore;
        SceneManager.LoadScene("GameOverScene");
    }
}
