/*
 * Counts app launches and resumes in PlayerPrefs and, in MainScene on every fourth counted launch,
 * shows one popup from the list. The static loaded flag lets the delayed Start count only the
 * first launch in the process; later ones come from unpausing. Both counters are saved as soon as
 * they are set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CustomPopUpsManager : Singleton<CustomPopUpsManager>
{
    private static bool loaded = false;

    [SerializeField] private List<TryPopUp> popups;

    private bool canUpdate = true;

    private void Awake()
    {

    }

    private IEnumerator Start()
    {
        yield return new WaitForSeconds(0.1f);
        if (!loaded)
        {
            OnLaunch();
            loaded = true;
        }
    }

    /// <summary>
    /// Each increment reads the stored value and then writes and saves it again.
    /// </summary>
    public static int LaunchCount
    {
        get { return PlayerPrefs.GetInt("Launch", 0); }
        set
        {
            PlayerPrefs.SetInt("Launch", value);
            PlayerPrefs.Save();
        }
    }

    public static int NextPopUpIndex
    {
        get { return PlayerPrefs.GetInt("NextPopUpIndex", 0); }
        set
        {
            PlayerPrefs.SetInt("NextPopUpIndex", value);
            PlayerPrefs.Save();
        }
    }

    private void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            print("OnLaunch");
            OnLaunch();
        }
    }

    private void OnLaunch()
    {
        LaunchCount++;

        print("Launch Count: " + LaunchCount);

        TryShowPopUp();
    }

    private void TryShowPopUp()
    {
        // Example: the fourth counted launch finds LaunchCount 4 and makes the attempt, while
        // launches 1 to 3 do nothing.
        if (SceneManager.GetActiveScene().name == "MainScene" && LaunchCount >= 4)
        {
            Debug.Log("popups.Count " + popups.Count);

            if (popups.Count > NextPopUpIndex)
                Debug.Log("Can show " + popups[NextPopUpIndex].CanShow());

            if (popups.Count > NextPopUpIndex && popups[NextPopUpIndex].CanShow())
            {
                Debug.Log("Try show");
                popups[NextPopUpIndex].gameObject.SetActive(true);
            }

            // The count is reset even when no popup was shown, so the next attempt needs four more
            // launches.
            LaunchCount = 0;

            // Alternates the index between 0 and 1 until one popup can show, so only the first two
            // popups take part; a single popup keeps index 0.
            for (int i = 0; i < popups.Count; i++)
            {
                NextPopUpIndex = NextPopUpIndex == 1 || popups.Count == 1 ? 0 : 1;

                if (popups[NextPopUpIndex].CanShow())
                    return;
            }

            // An index of 1000 is past the end of any shorter list, so the Count checks above
            // block every popup from then on, and this persists across runs.
            NextPopUpIndex = 1000;
        }
    }

    public void DecreaseLaunchCount()
    {
        LaunchCount--;
        print("Decrease Launch: " + LaunchCount);
    }
}
