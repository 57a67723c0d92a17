/*
 * Holds game-wide static flags, animation durations and the score. ReadGameInfo loads the
 * first-play flag, sound flag and score from PlayerPrefs, and SaveGameInfo writes the same three
 * keys back.
 */
using UnityEngine;


public class Global : MonoBehaviour
{

    public static bool isIphone5 = true;
    public static bool bFirstPlaying = true;		
    public static bool bEffect = true;

    public static float CARD_MOVE_TIME = 0.1f;
    public static float CARD_FOUNDATION_MOVE_TIME = .2f;
    public static float SHUFFLE_TIME = .3f;
    public static float CARD_FLIP_TIME = .15f;
    public static float STOCK_TO_WASTE = 0.1f;
    public static float FOUNDATION_TO_STOCK = 0.5f;
    public static float UNDO_TIME = 0.2f;
    public static int iScore;

    public static int PASS_SCORE = 40;

    public static int SCENE_ID;

    private static Global instance;

    public static bool isGamePlaying = false;

    /// <summary>
    /// When no instance is stored, this creates a GameObject named Global and attaches the
    /// component. Otherwise it logs a warning and returns the existing one.
    /// </summary>
    public static Global GetInstance()
    {
        if (instance == null)
        { 		
			    // Create GameObject for this class				
				GameObject go = new GameObject("Global");		

				// Attach the script class as a component of the GameObject
				instance = go.AddComponent<Global>();

		} 
		else
		{		
				Debug.LogWarning("Global: Global instance already exists. Create() ignored");
		}
		
		return instance;
	}

    /// <summary>
    /// Reads the static flag, so every instance returns the same value.
    /// </summary>
    public bool IsGamePlaying()
    {
        return isGamePlaying;
    }

    public static void ReadGameInfo()
    {
        // 필수 읽어야 하는 정보
        bFirstPlaying = (PlayerPrefs.GetInt("FirstPlaying", 1) == 1) ? true : false;		
		// Only a stored 1 maps to true, and missing keys default to 1, so a fresh install starts
		// with first-play and sound on.
		bEffect = (PlayerPrefs.GetInt("Sound",  1) == 1) ? true : false;
        iScore = PlayerPrefs.GetInt("Score", 0);
    }

    public static void SaveGameInfo()
    {
        // 필수 정보
        PlayerPrefs.SetInt("FirstPlaying", (bFirstPlaying ? 1 : 0));
        PlayerPrefs.SetInt("Score", iScore);
        PlayerPrefs.SetInt("Sound", bEffect ? 1 : 0);

    }
}
