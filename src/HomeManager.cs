/*
 * Drives the home screen. Awake loads the saved settings and high score, marks scene 0, and syncs
 * the sound toggle icons. It also creates the ad manager and puts the sound manager in a static
 * field that the click handlers use. Start passes the current Android activity to a Java static
 * create method. Update pulses the play button, and the handlers play a click, toggle and save the
 * effect setting, or hand off to Skillz.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HomeManager : MonoBehaviour {
    public static float MIN_SCALE = 1f;
    public Button btnPlay;
    public Image imgEffectOn;
    public Image imgEffectOff;
    public SoundManager soundManagerPrefab;
    public static SoundManager soundManager;
    public Text txtHighScore;

    // Use this for initialization.
    private void Awake() {
        Global.ReadGameInfo();
        // Scene 0 makes SoundManager.PlayMusic return without playing.
        Global.SCENE_ID = 0;

        imgEffectOn.enabled = Global.bEffect;
        imgEffectOff.enabled = !Global.bEffect;

        txtHighScore.text = Global.iScore.ToString();

        ApplovinManager.Create();

        Debug.Log("KKKK Awake");
        soundManager = soundManagerPrefab;
    }

    private void Start()
    {

        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
 
        AndroidJavaClass customInit = new AndroidJavaClass("com.solitaireblitz.skillz.UnityPlayerActivity"); // reference to your java file
        customInit.CallStatic("create", currentActivity);

    }

    void Update() {
		// PingPong keeps the scale between 1 and 1.1; at Time.time 0.25 it gives 0.05, so the
		// scale is 1.05, and a full swing up and back takes one second.
		float scale = MIN_SCALE + Mathf.PingPong (Time.time * 0.2f, 0.1f);
		btnPlay.transform.localScale = new Vector3 (scale, scale, scale);
    }

    public void OnClickMultiplayer() {
        CustomPopUpsManager.LaunchCount -= 1;

        GameObject splash = GameObject.Find("Canvas").transform.Find("Panel_Splash").gameObject;
        splash.SetActive(true);

        soundManager.PlaySfx(SoundManager.SFX_CLICK);
        Time.timeScale = 1f;

        // timeScale is reset to 1 first, so whatever follows runs at normal speed; then the home
        // object is destroyed and Skillz is launched.
        Destroy (gameObject);
        SkillzCrossPlatform.LaunchSkillz(new MySkillzDelegateStandard ());
    }

  
    public void OnClickRateUs() {
        soundManager.PlaySfx(SoundManager.SFX_CLICK);
        Application.OpenURL("itms://itunes.apple.com/app/apple-store/id1212273537?action=write-review");
    }
  
    public void OnClickFacebookInvite() {
        soundManager.PlaySfx(SoundManager.SFX_CLICK);
    }
  
    public void OnClickAudio() {
        soundManager.PlaySfx(SoundManager.SFX_CLICK);
        Global.bEffect = !Global.bEffect;
        // Saved right away, so the choice persists across launches.
        Global.SaveGameInfo();
        
        imgEffectOn.enabled = Global.bEffect;
        imgEffectOff.enabled = !Global.bEffect;
        
        soundManager.UpdateSoundState(Global.bEffect);
    }
}
