/*
 * Drives a test panel for the ads setup: its buttons call HeyzapAdsManager directly or go through
 * ZallalinSDK, and each event the manager forwards is echoed into an on-screen ScrollableText log
 * as well as the Unity console. Start binds to the manager and syncs two toggles with the current
 * settings, OnDestroy unbinds, and Update keeps the reward button visible only while a reward
 * video is ready.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeyzapAdsTestDemo : ZallalinComponent 
{
	public ScrollableText console;
	public GameObject rewardButton;

	public HeyzapAdsManager manager;


	public Toggle autoRefetch;
	public Toggle showHouseadWhileNoAds;

	public Color color1 = Color.white;
	public Color color2 = Color.cyan;
	void Start () 
	{
		if (manager == null)
		{
			// Falls back to the singleton, which may load the manager prefab if the scene has
			// none.
			manager = HeyzapAdsManager.Instance ();
		}
		// Subscribed in Start and removed in OnDestroy, so the listeners stay through disabling and
		// re-enabling.
		manager.interstitialEvent += InterstitialAdsResultListener;
		manager.incentivizedEvent += RewardAdsResultListener;
		manager.bannerAdEvent += BannerAdsResultListener;

		if (autoRefetch != null)
		{
			autoRefetch.isOn = manager.autoRefetchWhileFetchFail;
		}
		if (showHouseadWhileNoAds != null)
		{
			showHouseadWhileNoAds.isOn = ZallalinSDK.Instance().showHouseAdWhileNoInterstitialAds;
		}
	}

	public void OnDestroy()
	{
		if (manager != null)
		{
			// Unsubscribing keeps the persistent manager from calling into this panel after a
			// scene change destroys it.
			manager.interstitialEvent -= InterstitialAdsResultListener;
			manager.incentivizedEvent -= RewardAdsResultListener;
			manager.bannerAdEvent -= BannerAdsResultListener;
		}
	}
	public void ToggleAutoFetch (bool flag)
	{
		manager.autoRefetchWhileFetchFail = flag;
	}

	public void ToggleShowHouseAdsWhileNoInterstitialAd (bool flag)
	{
		ZallalinSDK.Instance ().showHouseAdWhileNoInterstitialAds = flag;
	}

	void Update () 
	{
		if (rewardButton != null)
		{
			rewardButton.SetActive (HeyzapAdsManager.IsRewardAdReady ());
		}
	}
	
	
	public void ShowMediationTestSuite()
	{
		Append ("ShowMediationTestSuite : " + Time.time);
		manager.ShowMediationTestSuite();
	}
	
	public void ShowBannerAd ()
	{
		Append ("ShowBannerAd : " + Time.time);
		ZallalinSDK.Instance ().LoadBannerAd(null , false);
	}

	public void HideBannerAd ()
	{
		Append ("HideBannerAd : " + Time.time);
		ZallalinSDK.Instance().HideBannerAd ();
	}
	
	public void DestoryBanner ()
	{
		Append ("DestroyBannerAd : " + Time.time);
		ZallalinSDK.Instance().DestroyBannerAd ();
	}

	public void FetchAds()
	{
		Append ("Fetch Ads : " + Time.time);
		manager.FetchAds();
	}
	
	public void ShowRewardVideo()
	{
		Append ("ShowRewardVideo : " + ZallalinSDK.Instance().IsRewardAdReady() + " " + Time.time);
		// Passes this component, whose OnRewardAdCompleted override logs the finish.
		ZallalinSDK.Instance ().WatchRewardAd (this);
		
	}

	public override void OnRewardAdCompleted ()
	{
		Append ("ShowRewardVideo Finish  " + Time.time);
	}


	public void ShowAds()
	{
		Append ("ShowAds : " + Time.time);
		ZallalinSDK.Instance ().ShowInterstitialAds (ZallalinSDK.InterstitialAdsType.InterstitialHeyzapAds);
	}
	
	public void ShowInterstitialHouseAd()
	{
		ZallalinSDK.Instance ().ShowInterstitialAds (ZallalinSDK.InterstitialAdsType.InterstitialHouseAd);
	}
	
	//Listener For DEMO
	public void InterstitialAdsResultListener(string adState, string adTag)
	{
		Append ("INTERSTITIAL: " + adState + " Tag : " + adTag + "--> Time" + Time.time , false);
	}
	public void RewardAdsResultListener(string adState, string adTag)
	{
		Append ("INCENTIVIZED: " + adState + " Tag : " + adTag + "--> Time" + Time.time , false);
	}
	public void BannerAdsResultListener(string adState, string adTag)
	{
		Append ("BANNER: " + adState + " Tag :" + adTag + "--> Time" + Time.time , false);
	}

	public void Append(string str , bool clickFlag = true)
	{
		int count = 0;
		if (console != null)
		{
			// The number counts console lines, not calls: ScrollableText stores each wrapped line
			// separately, so a message wrapped into three lines advances the next number by three.
			count = console.messages.Count;
		}
		// Listener echoes pass false and appear in color2, while button actions use the default
		// true and color1.
		Color targetColor = clickFlag ? color1 : color2;
		str = count + "--> " + str;
		Debug.Log (str);
		if (console != null)
		{
			console.Append (str , targetColor);
		}
	}
	
	public void Reload(){
		// Reloads the current scene; OnDestroy unsubscribes this panel from the persistent manager
		// and the reloaded panel subscribes again in Start.
		Application.LoadLevel(Application.loadedLevelName);
	}
	
	public void LoadLevel(string name){
		Application.LoadLevel (name);
	}
	
	
	public void Quit()
	{
		Application.Quit();	
	}
}
