/*
 * Keeps one AppManager reachable through a static reference and raises the GameManager pause popup
 * whenever the app loses focus or is paused. Awake resets the state and starts a once-per-second
 * counter. When that counter reaches its limit, it hands control to GameManager's GameOver
 * coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AppManager : MonoBehaviour
{
    public static AppManager instance = null;
    private bool isPaused;
    public bool isCounting;

    int nTime;

    void Awake()
    {

        instance = this;
        nTime = 0;
        isPaused = false;
        isCounting = false;

        StartCoroutine("Counter");
    }

    void OnApplicationFocus(bool hasFocus)
    {

        Debug.Log("KK OnApplicationFocus " + hasFocus);
        isPaused = !hasFocus;
        if(isPaused)
        {
            GameManager.GetInstance.ShowPausePopup();
        }
    }

    public void OnApplicationWillPause()
    {
        Debug.Log("OnApplicationWillPause");
        isPaused = true;
        GameManager.GetInstance.ShowPausePopup();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        Debug.Log("KK OnApplicationPause " + pauseStatus);
        isPaused = pauseStatus;
        if (isPaused)
        {
            GameManager.GetInstance.ShowPausePopup();
        }
    }

    /// <summary>
    /// nTime rises before each wait and the loop breaks on reaching 3600 without waiting again, so
    /// GameOver starts after 3599 one-second waits of scaled time.
    /// </summary>
    IEnumerator Counter()
    {
        while(true)
        {
            nTime++;
            if(nTime == 3600)
            {
                break;
            }
            yield return new WaitForSeconds(1);
        }

        GameManager.GetInstance.StartCoroutine("GameOver");
    }

    /// <summary>
    /// Falls back to searching the scene when the static field is empty, and returns null if no
    /// AppManager exists.
    /// </summary>
    public static AppManager GetInstance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(AppManager)) as AppManager;
                if (instance == null)
                {
                    return null;
                }
            }

            return instance;
        }
    }
}
