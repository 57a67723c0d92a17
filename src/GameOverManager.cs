/*
 * Shows the end-of-game results. Awake hides every result label and computes the total from the
 * static score and time bonus. It builds sprite digits for that total, updates and saves the best
 * score, starts two coroutines, and plays the lose or win sound. Animate reveals the rows every
 * 0.2 seconds. AutoSubmit calls SubmitScore after 9 seconds unless a submit click stops it first.
 * SubmitScore shows the splash panel, reports the total when a match is in progress, and destroys
 * the sound manager and this object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Globalization;

public class GameOverManager : MonoBehaviour
{
    public Text txtScoreLabel;
    public Text txtScore;
    public Text txtTimeBonusLabel;
    public Text txtTimeBonus;
    public Text txtTotalScoreLabel;
    public Text txtTotalScore;
    public Text txtHighScoreLabel;
    public Text txtHighScore;

    public Image imgLine;
    public Image imgNew;

    public SoundManager soundManager;

    /// <summary>
    /// These statics are set before this screen appears and are read in Awake; totalscore is always
    /// recomputed as score plus timebonus.
    /// </summary>
    public static int timebonus = 0;
    public static int totalscore = 0;
    public static bool isGameOver;
    public static int score = 0;

    /// <summary>
    /// Set by UpdateScore before Animate starts, and read after Animate's delays to decide whether
    /// the new-record image appears.
    /// </summary>
    public bool isNew;
    public static GameOverManager instance;

    public Sprite[] numbers;//number of sprites for one number
    public Sprite decSeparator;
    public Transform finalScoreContainer; //the ui holder

    public GameObject coins;

    void Awake()
    {
        Global.isGamePlaying = false;

        instance = this;
        txtScoreLabel.enabled = false;
        txtScore.enabled = false;
        txtTimeBonusLabel.enabled = false;
        txtTimeBonus.enabled = false;
        txtTotalScoreLabel.enabled = false;
        txtTotalScore.enabled = false;
        txtHighScoreLabel.enabled = false;
        txtHighScore.enabled = false;
        imgLine.enabled = false;
        imgNew.enabled = false;

        UpdateScore();

        // Started by name so that OnClickSubmit can stop AutoSubmit with the same string.
        StartCoroutine("Animate");
        StartCoroutine("AutoSubmit");

        if (isGameOver == true)
        {
            soundManager.PlaySfx(SoundManager.SFX_GAMEOVER, 1);
        }
        else
        {
            soundManager.PlaySfx(SoundManager.SFX_GAMEWON, 1);
        }
    }

    void AddNumberImage(Transform container, char item)//adda a single digit
    {
        // A comma selects the separator sprite; any other character is parsed as a digit and
        // indexes numbers, so numbers needs ten sprites in digit order.
        Sprite img = (item == ',') ? img = decSeparator : img = numbers[int.Parse("" + item)];//check for number ca create sprite
        GameObject go = new GameObject("" + item); //create a gameobject for the number
        go.transform.SetParent(container);//set a parent for holder so you can apply effects
        // Scale is reset after parenting so the new digit image keeps unit size under the
        // container.
        go.transform.localScale = Vector3.one;
        Image im = go.AddComponent<Image>();//add an image to the gameobject for the sprite
        im.sprite = img;//set tit sprite
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator Animate()
    {
        yield return new WaitForSeconds(0.2f);
        txtScoreLabel.enabled = true;
        txtScore.enabled = true;

        yield return new WaitForSeconds(0.2f);
        txtTimeBonusLabel.enabled = true;
        txtTimeBonus.enabled = true;
        imgLine.enabled = true;

        yield return new WaitForSeconds(0.2f);
        txtTotalScoreLabel.enabled = true;
        txtTotalScore.enabled = true;

        yield return new WaitForSeconds(0.2f);
        txtHighScoreLabel.enabled = true;
        txtHighScore.enabled = true;

        if (isNew)
        {
            yield return new WaitForSeconds(0.1f);
            imgNew.enabled = true;
        }

        yield return new WaitForSeconds(1f);
        coins.SetActive(true);
    }

    IEnumerator AutoSubmit()
    {
        yield return new WaitForSeconds(9f);
        SubmitScore();
    }

    public void UpdateScore()
    {
        txtScore.text = score.ToString();
        txtTimeBonus.text = timebonus.ToString();
        // Example: score 900 and timebonus 150 give 1050, formatted with "N0" in the invariant
        // culture as "1,050", which adds sprites 1, separator, 0, 5, 0.
        totalscore = score + timebonus;
        txtTotalScore.text = totalscore.ToString();

        foreach (char item in totalscore.ToString("N0", CultureInfo.InvariantCulture))
        {
            AddNumberImage(finalScoreContainer, item);//for every character in the score add a sprite
        }


        isNew = false;
        // The comparison is strict, so equalling the stored best score does not mark a new record.
        if (Global.iScore < totalscore)
        {
            Global.iScore = totalscore;
            isNew = true;
        }

        txtHighScore.text = Global.iScore.ToString();

        // Saves on every call, whether or not the best score changed.
        Global.SaveGameInfo();
    }

    public void OnClickSubmit()
    {
        Debug.Log("**** OnClickSubmit ****");
        soundManager.PlaySfx(SoundManager.SFX_CLICK, 1);
        StopCoroutine("AutoSubmit");
        SubmitScore();
    }

    public void SubmitScore()
    {
        GameObject go = GameObject.Find("Canvas").transform.Find("Panel_Splash").gameObject;
        go.SetActive(true);
        go.GetComponentInChildren<Image>().color = Color.white;


        Destroy(soundManager.gameObject);

        // The total is reported only during a match in progress; the screen is torn down either
        // way.
        if (SkillzCrossPlatform.IsMatchInProgress())
        {
            SkillzCrossPlatform.ReportFinalScore(totalscore);
        }

        Destroy(gameObject);
        Application.runInBackground = false;
    }
}
