/*
 * Handles Skillz match callbacks. Before a match it reads the match rules table into GameManager's
 * static settings, reports cash matches to the Android side and loads the game scene. When Skillz
 * exits, it lowers the launch count and returns to the main scene.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using SkillzSDK;

public class MySkillzDelegateStandard : MonoBehaviour, SkillzMatchDelegate
{
    private const string timeValueKey = "Time";
    private const string randomThemeKey = "RandomTheme";
    private const string forceAceKey = "ForceAce";

    // Default time value.
    private const int defaultTime = 5;

    public void OnMatchWillBegin (Match matchInfo)
    {
        var isCash = true;

        Debug.Log ("#### OnTournamentWillBegin! ####");
        // Proceed to the game with the current game settings passed in
        Hashtable hashtable = SkillzCrossPlatform.GetMatchRules ();
        Debug.Log ("KK1 " + matchInfo);

        foreach (var eurit in SkillzCrossPlatform.GetMatchRules ().Keys) {
            Debug.Log ("! " + eurit);
        }

        foreach (var eurit in SkillzCrossPlatform.GetMatchRules ().Values) {
            Debug.Log ("! " + eurit);
        }

        Debug.Log (SkillzCrossPlatform.GetMatchRules ());
        // Missing keys fall back to random theme on, forced Ace off and defaultTime; present
        // values are parsed from their string form, so each must read as a bool or an integer.
        GameManager.RandomThemeEnabled = hashtable.ContainsKey (randomThemeKey) ? bool.Parse (hashtable [randomThemeKey].ToString ()) : true;
        GameManager.ForceAce = hashtable.ContainsKey (forceAceKey) ? bool.Parse (hashtable [forceAceKey].ToString ()) : false;
        GameManager.TimeSession = hashtable.ContainsKey (timeValueKey) ? int.Parse (hashtable [timeValueKey].ToString ()) : defaultTime;
        // The Java classes are reached through Unity's Android bridge.
        var unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
        var currentActivity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
        var unityPlayerActivity = new AndroidJavaClass ("com.syrirel.skillz.UnityPlayerActivity");
        if (matchInfo.IsCash == isCash) {
            // The stored id is read with a random fallback in [0, int.MaxValue) and written back,
            // so the first cash match fixes one id that later matches reuse.
            int playerID = PlayerPrefs.GetInt ("PlayerID", UnityEngine.Random.Range (0, int.MaxValue));
            PlayerPrefs.SetInt ("PlayerID", playerID);
            unityPlayerActivity.CallStatic ("proGameStarted", playerID);

            string PROGAMESKEY = playerID + "Pro_Games";
            // A per-id key records that the first cash game was reported, so firstProGame is
            // called once per id; Save writes the key out immediately.
            if (!PlayerPrefs.HasKey (PROGAMESKEY)) {
                PlayerPrefs.SetInt (PROGAMESKEY, 1);
                PlayerPrefs.Save ();
                unityPlayerActivity.CallStatic ("firstProGame", playerID);
            }
        }

        SceneManager.LoadScene ("GameScene");
    }

    public void OnSkillzWillExit ()
    {
        Debug.Log ("KKKK OnSkillzWillExit");
        CustomPopUpsManager.LaunchCount--;
        SceneManager.LoadScene ("MainScene");
    }
}
