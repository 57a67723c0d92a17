/*
 * Keeps one persistent AppLovin ad object: Create builds it on demand, Awake starts the SDK and
 * preloads an interstitial for the first instance and destroys any later copies, and
 * ShowInterstitial plays the preloaded ad.
 */
using UnityEngine;

public class ApplovinManager : MonoBehaviour {

	private static ApplovinManager instance = null;

	public ApplovinManager() {
	}

	public static ApplovinManager Create() {	
		if( instance == null )
		{
			GameObject gameObject = new GameObject("ApplovinManager");
			// AddComponent runs Awake at once, so instance is already set and the SDK already
			// started before this assignment.
			instance = gameObject.AddComponent(typeof(ApplovinManager)) as ApplovinManager;
		}
		else
			Debug.LogWarning("ApplovinManager: ApplovinManager instance already exists. Create() ignored");
		return instance;
	}

	void Awake () {
		if(instance == null)
		{
			instance = this;
			AppLovin.SetSdkKey("YOUR_APPLOVIN_SDK_KEY");
			AppLovin.InitializeSdk();
			AppLovin.PreloadInterstitial();
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void ShowInterstitial()
	{
		Debug.Log("Third Party: ~ AppLovin ~ Show Interstitial");
		// An ad is shown only when one is already preloaded.
		if ( AppLovin.HasPreloadedInterstitial() )
		{
			AppLovin.ShowInterstitial();
		}
		else
		{
		}
	}
}
