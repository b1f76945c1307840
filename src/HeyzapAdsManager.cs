/*
 * Wraps the Heyzap SDK in a singleton that survives scene loads: it starts the SDK, fetches
 * interstitial, incentivized and banner ads, shows them on request and forwards each SDK display
 * event to the public listener delegates. Static helpers reach the object through Instance(),
 * which finds or creates it. Banner state is kept in statics: isBannerWantShowNow is the requested
 * state, bannerLoaded is set by the loaded event, and preShowOptions holds the last requested
 * position. Items in lockBannerItems hide the banner without clearing the request, so removing the
 * last lock shows it again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HeyzapAdsManager : MonoBehaviour 
{
	public string publisher_id; 
	public Heyzap.HZInterstitialAd.AdDisplayListener interstitialEvent;
	public Heyzap.HZIncentivizedAd.AdDisplayListener incentivizedEvent;
	public Heyzap.HZBannerAd.AdDisplayListener bannerAdEvent;

	/// <summary>
	/// Invoked once by CompleteRewardVideo on a completed video; an incomplete video leaves it
	/// stored until ShowRewardAd replaces it.
	/// </summary>
	public Action rewardVideoCompleteCallBack;

	[SerializeField]
	private List<GameObject> lockBannerItems = new List<GameObject> ();

	public bool autoRefetchWhileFetchFail = true;
	public bool showDebugLog = true;
	
	//Show Singleton Banner Manager
	private static bool isBannerWantShowNow = false;
	private static bool bannerLoaded = false;
	public static string preBannerPosition{
		get{
			return preShowOptions.Position;
		}
	}
	/// <summary>
	/// Only Position is compared and copied, so it is the sole option IsBannerAdsReady matches
	/// against.
	/// </summary>
	private static Heyzap.HZBannerShowOptions preShowOptions = new Heyzap.HZBannerShowOptions();
	
	//Singleton
	private static HeyzapAdsManager _instance = null;
	/// <summary>
	/// Cleared once Instance() has searched and found a manager or has loaded the prefab; after
	/// that, if the manager is gone and none is found, Instance() returns null instead of loading
	/// another.
	/// </summary>
	private static bool firstInit = true;
	
	private bool CheckIsOnlyLockBySpecialItem (GameObject item)
	{
		return item != null && 
			lockBannerItems.Count == 1 &&
				lockBannerItems[0] == item;
	}

	/// <summary>
	/// True when a banner is requested and this item is the only lock left, so unlocking it would
	/// show the banner.
	/// </summary>
	public static bool IsWaitingBySpecialItem(GameObject item){
		return isBannerWantShowNow  && HeyzapAdsManager.Instance ().CheckIsOnlyLockBySpecialItem (item);
	}

	public bool CheckIsLockBanner ()
	{
		// Clear Null.
		ClearNullLockBannerItems ();
		return lockBannerItems.Count > 0;
	}
	private void ClearNullLockBannerItems ()
	{
		// Stepping i back re-examines the element that shifted into slot i; in [A, null, null, B]
		// both nulls are removed.
		for (int i = 0; i < lockBannerItems.Count; i++)
		{
			if (lockBannerItems[i] == null)
			{
				lockBannerItems.RemoveAt (i);
				i--;
			}
		}
	}

	public static bool HasLockByItems ()
	{
		return Instance().CheckIsLockBanner ();
	}

	public static bool IsWantShowShowBanner ()
	{
		return isBannerWantShowNow;
	}
	
	public static bool IsWaitingLoadingBanner ()
	{
		return isBannerWantShowNow && 
					!IsBannerAdsReady () && !HeyzapAdsManager.Instance().CheckIsLockBanner();
	}

	public static bool IsInShowingBanner () 
	{
		return isBannerWantShowNow &&
				IsBannerAdsReady () && !HeyzapAdsManager.Instance().CheckIsLockBanner();
	}

	public static HeyzapAdsManager Instance()
	{
		if (_instance == null)
		{
			_instance = FindObjectOfType<HeyzapAdsManager>();
			
			if (_instance != null)
			{
				firstInit = false;
			}
			
			RenameInstance ();
		}
		// The Resources prefab, whose path is the type name HeyzapAdsManager, is loaded only while
		// firstInit is still set and no manager was found.
		if (_instance == null && firstInit)
		{
			firstInit = false;
			_instance = (Instantiate(Resources.Load(GetTargetName())) as GameObject).GetComponent<HeyzapAdsManager>();
			RenameInstance ();
		}
		return _instance;
	}
	
	private static void RenameInstance ()
	{
		if (_instance != null)
		{
			_instance.gameObject.name = GetTargetName();
		}
	}
	
	private static string GetTargetName ()
	{
		return typeof(HeyzapAdsManager).ToString ();
	}
	
	void Awake () 
	{
		InitHeyzap();
		FetchAds ();
	}
	void Start () 
	{

	}
	
	//********************InitHeyzap********************
	void InitHeyzap()
	{
		// The first manager to wake becomes the singleton; a later copy, such as one placed in
		// another scene, destroys itself so the SDK is not started twice.
		if (_instance == null || _instance == this)
		{
			_instance = this;
			DontDestroyOnLoad (gameObject);
			Heyzap.HeyzapAds.Start (publisher_id, 0);
		
			Heyzap.HZInterstitialAd.SetDisplayListener (InterstitialAdResultListener);
			Heyzap.HZIncentivizedAd.SetDisplayListener (RewardAdResultListener);
			Heyzap.HZBannerAd.SetDisplayListener (BannerAdResultListener);
			
			if(showDebugLog)
			{
				Heyzap.HeyzapAds.ShowDebugLogs();
				Heyzap.HeyzapAds.ShowThirdPartyDebugLogs();
			}
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public void FetchAds()
	{
		Append ("Fetch Ads : " + Time.time);
		if (Application.isEditor) {
			Append ("Editor Ignore Fetch");
			return;
		}
		Heyzap.HZInterstitialAd.Fetch ();
		Heyzap.HZIncentivizedAd.Fetch ();
		FetchBannerAd ();
	}
	public void FetchBannerAd ()
	{
		// Make Sure Fetch !!!!
		if (!IsBannerAdsReady ()) {
			// With no request pending, hide is true: ShowBannerAd sets the flag and loads, then
			// HideBannerAd clears it and hides, so fetching leaves the request state unchanged.
			LoadBanner (preShowOptions, !isBannerWantShowNow);
		}
	}
	
	//********************InitHeyzap********************
	public void ShowMediationTestSuite()
	{
		Append ("ShowMediationTestSuite : " + Time.time);
		Heyzap.HeyzapAds.ShowMediationTestSuite();
	}
	
	///***********Banner Class Extentision*************///
	private static bool CompareShowOptions (Heyzap.HZBannerShowOptions option1 , Heyzap.HZBannerShowOptions option2)
	{
		return option1.Position.Equals (option2.Position);
	}
	private static void CopyShowOptions (ref Heyzap.HZBannerShowOptions oldOption , Heyzap.HZBannerShowOptions value)
	{
		oldOption.Position = value.Position;
	}

	public static string GetOptionsInfo (Heyzap.HZBannerShowOptions options)
	{
		return string.Format("{0}",options.Position);
	}

	public void LoadBanner(Heyzap.HZBannerShowOptions options, bool hide = false)
	{
		ShowBannerAd (options);
		if (hide) 
		{
			HideBannerAd ();
		}
	}

	public void ShowBannerAd ()
	{
		ShowBannerAd (preShowOptions);
	}
	
	public void ShowBannerAd (Heyzap.HZBannerShowOptions options)
	{
		isBannerWantShowNow = true;
		
		if (options == null)
		{
			options = preShowOptions;
		}
		Append ("Show Banner Ad:" + GetOptionsInfo (options) + " -> Pre bannerLoaded State " + bannerLoaded);
		// Storing the new position first ties IsBannerAdsReady to it; a banner loaded at another
		// position then reads as not ready.
		if (!CompareShowOptions (preShowOptions , options)) 
		{
			CopyShowOptions (ref preShowOptions , options);
		}
		
		if (!Application.isEditor) {
			Heyzap.HZBannerAd.ShowWithOptions (options);
		}
		// The request flag stays true while a lock hides the banner, so UnLockBanner can show it
		// once the last lock is gone.
		if (CheckIsLockBanner ()) 
		{
			HideByLockedItem ();	
		}
	}

	private void HideByLockedItem ()
	{
		// Unlike HideBannerAd this keeps isBannerWantShowNow, which is what tells a locked banner
		// from a dismissed one.
		Heyzap.HZBannerAd.Hide();
	}
	
	public void HideBannerAd ()
	{
		isBannerWantShowNow = false;
		Append ("HideBannerAd:");
		Heyzap.HZBannerAd.Hide();
	}
	
	public void DestroyBannerAd ()
	{
		isBannerWantShowNow = false;
		// Clearing bannerLoaded makes the next FetchBannerAd load again.
		bannerLoaded = false;
		Heyzap.HZBannerAd.Destroy();
	}

	//Banner Event
	void BannerAdResultListener (string adState, string adTag)
	{
		Append ("BANNER: " + adState + " Tag :" + adTag + "--> Time" + Time.time , false);
		if (autoRefetchWhileFetchFail && adState.Equals("fetch_failed"))
		{
			FetchBannerAd ();
		}
		if (adState.Equals ("banner-loaded")) 
		{
			// A lock taken while the banner was still loading is applied as soon as it arrives.
			if(CheckIsLockBanner ())
			{
				HideByLockedItem ();
			}
			bannerLoaded = true;
			
		}
		//Invoke Banner Result Delegate
		if (bannerAdEvent != null) 
		{
			bannerAdEvent (adState,adTag);
		}
	}

	public static void LockBanner (GameObject item)
	{
		// Without an existing manager the lock is dropped; this call does not create one.
		if (_instance == null)
		{
			return;
		}
		if (!Instance ().lockBannerItems.Contains (item))
		{
			Instance ().lockBannerItems.Add (item);
		}
		Instance ().HideByLockedItem ();
	}
	public static void UnLockBanner (GameObject item)
	{
		if (_instance == null)
		{
			return;
		}
		if (Instance().lockBannerItems.Contains (item))
		{
			Instance().lockBannerItems.Remove (item);
			// Shows again only if the banner is still requested and this was the last lock.
			if (isBannerWantShowNow && Instance ().lockBannerItems.Count == 0)
			{
				Instance().ShowBannerAd ();
			}
		}
	}

	//***************** Show RewardVideo *****************
	public void ShowRewardAd(Action rewardCallback)
	{
		// The callback is stored and a fetch started even when no video is ready.
		rewardVideoCompleteCallBack = rewardCallback;

		Append ("ShowRewardVideo : " + IsRewardAdReady () + " " + Time.time);
		if (IsRewardAdReady()) 
		{
			Heyzap.HZIncentivizedAd.Show();		
		}
		Heyzap.HZIncentivizedAd.Fetch();
		
	}

	public void CompleteRewardVideo()
	{
		Append ("ShowRewardVideo : Complete  " + Time.time);
		if (rewardVideoCompleteCallBack != null)
		{
			// Clearing the field before the call stops a second run and lets the callback start
			// another reward ad without its new callback being wiped.
			Action resultCall = rewardVideoCompleteCallBack;
			rewardVideoCompleteCallBack = null;
			resultCall ();
		}
	}
	//***************** Show RewardVideo *****************
	
	//***************** ShowInterstitial *****************
	public void ShowInterstitialAds()
	{
		Append ("ShowAds : " + Time.time);
		Heyzap.HZInterstitialAd.Show();
		FetchAds ();
	}
	
	void InterstitialAdResultListener (string adState, string adTag)
	{
		Append ("INTERSTITIAL: " + adState + " Tag :" + adTag + "--> Time" + Time.time , false);
		if (autoRefetchWhileFetchFail && adState.Equals("fetch_failed"))
		{
			Append ("INTERSTITIAL: fetch fail, auto Refetch");
			Heyzap.HZInterstitialAd.Fetch ();
		}
		if (interstitialEvent != null)
		{
			interstitialEvent (adState,adTag);
		}
	}
	
	void RewardAdResultListener (string adState, string adTag)
	{
		Append ("INCENTIVIZED: " + adState + " Tag :" + adTag + "--> Time" + Time.time , false); 
		if (autoRefetchWhileFetchFail && adState.Equals("fetch_failed"))
		{
			Append ("INCENTIVIZED: fetch fail, auto Refetch");
			if (Application.isEditor) {
				Append ("Editor Ignore Fetch");
			} else {
				Heyzap.HZIncentivizedAd.Fetch ();
			}
		}
		// Completed and incomplete videos both trigger a refetch; only completion runs the reward
		// callback.
		if (adState.Equals ("incentivized_result_complete")) 
		{
			CompleteRewardVideo ();
			if (Application.isEditor) {
				Append ("Editor Ignore Fetch");
			} else {
				Heyzap.HZIncentivizedAd.Fetch (); 	
			}
		} 
		else if (adState.Equals ("incentivized_result_incomplete"))
		{
			if (Application.isEditor) {
				Append ("Editor Ignore Fetch");
			} else {
				Heyzap.HZIncentivizedAd.Fetch (); 
			}
		}
		if (incentivizedEvent != null)
		{
			incentivizedEvent (adState,adTag);
		}
	}
	//***************** ShowInterstitial *****************

	public static bool IsBannerAdsReady()
	{
		return IsBannerAdsReady (preShowOptions);
	}
	
	public static bool IsBannerAdsReady (Heyzap.HZBannerShowOptions targetShowOptions)
	{
		// Called for its side effect of finding or creating the manager before the query.
		Instance();
		if (CompareShowOptions (preShowOptions , targetShowOptions)) 
		{
			return bannerLoaded;
		} 
		else 
		{
			return false;
		}
	}

	//***************** Available Event *****************
	public static bool IsInterstitialAdReady()
	{
		Instance();
		return Heyzap.HZInterstitialAd.IsAvailable();
	}
	public static bool IsRewardAdReady()
	{
		Instance();
		return Heyzap.HZIncentivizedAd.IsAvailable();
	}
	//***************** Available Event *****************
	

	//Debug
	public void Append (string str , bool clickFlag = true)
	{
		if (showDebugLog)
		{
			Debug.Log (typeof(HeyzapAdsManager).ToString () + "." + str);
		}
	}
}
