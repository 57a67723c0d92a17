/*
 * Plays music and sound effects according to the saved effect flag, and exposes the most recently
 * awakened instance through sharedInstance. It also handles the Escape key: on Android the app
 * moves to the background, and elsewhere it quits. UpdateSoundState sends a toggle to PlayMusic or
 * StopMusic.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	private static SoundManager instance;

	public static int SFX_GAMEOVER = 1;
	public static int SFX_GAMESTART = 2;
	public static int SFX_GAMEWON = 3;
	public static int SFX_PUTCARD = 4;
	public static int SFX_SCORING = 5;
	public static int SFX_SHUFFLE = 6;
	public static int SFX_STOCKTOWASTE = 7;
	public static int SFX_STOPWATCH = 8;
	public static int SFX_FAIL = 9;
	public static int SFX_SFX_FIREWORK_0 = 10;
	public static int SFX_SFX_FIREWORK_1 = 11;
	public static int SFX_SFX_FIREWORK_2 = 12;


	public AudioClip[] SfxClip;		//Array of sound effects.

	private AudioSource music;			//The music source.
	/// <summary>
	/// Never assigned here, so it stays 0 and PlaySfx(SFX_CLICK) plays SfxClip[0].
	/// </summary>
	public static int SFX_CLICK;

	private static SoundManager _sharedInstance;

	public static SoundManager sharedInstance () {
		return _sharedInstance;
	}

	public void Awake()
	{
		// Each Awake overwrites the shared reference, so the latest instance wins; music needs an
		// AudioSource on the same object.
		_sharedInstance = this;
		music = gameObject.GetComponent<AudioSource> ();
	}

	// Use this for initialization
	public void Start () {

	}

	void Update() {
		if (Input.GetKeyUp(KeyCode.Escape)) {
			if (Application.platform == RuntimePlatform.Android) {
				AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				bool result = currentActivity.Call<bool>("moveTaskToBack", true);
			}
			else{
				Application.Quit();
			}
		}
	}			
	
	public void PlayMusic()
	{	
		// The home screen sets scene 0, so music never starts there.
		if (Global.SCENE_ID == 0) {
			return;
		}

		if (Global.bEffect) {
			music.Play ();
		}
	}

	public void StopMusic()
	{
		if (music.isPlaying) {
			music.Stop ();
		}
	}

	public void PlaySfx(int id, float volume=1.0f)
	{
		if (!Global.bEffect) {
			return;
		}

		AudioSource.PlayClipAtPoint (SfxClip [id], this.transform.position, volume);
	}

	public void UpdateSoundState (bool flag) {
		if (flag) {
			PlayMusic();
		} else {
			StopMusic();
		}
	}
}
