// Stand-in for the AppLovin ad SDK, written from the game's own calls: it keeps the key, initialises,
// preloads one interstitial and logs that it shows. No ad is fetched.
using UnityEngine;

public static class AppLovin
{
    static string sdkKey;
    static bool initialised, preloaded;

    internal static void Reset()
    {
        sdkKey = null;
        initialised = preloaded = false;
    }

    public static void SetSdkKey(string key)
    {
        sdkKey = key;
        Debug.Log("AppLovin: SDK key set");
    }

    public static void InitializeSdk()
    {
        initialised = sdkKey != null;
        Debug.Log("AppLovin: SDK initialised");
    }

    public static void PreloadInterstitial()
    {
        preloaded = initialised;
        Debug.Log("AppLovin: interstitial preloaded");
    }

    public static bool HasPreloadedInterstitial() { return preloaded; }

    public static void ShowInterstitial()
    {
        preloaded = false;
        Debug.Log("AppLovin: interstitial shows");
    }
}
