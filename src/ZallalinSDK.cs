/*
 * Holds the game's persistent ad switches and routes purchases, restores, reward ads,
 * interstitials and banners to the Unibill, Heyzap and promot managers. One instance survives
 * scene loads: Instance() finds or creates it, and Awake destroys duplicates before loading the
 * switches and starting billing. A purchase goes from BillItem to the store and back through OnBuy
 * to the component that asked; half a second later every active ZallalinComponent re-reads the
 * switches. Each frame Update decides whether a promot banner takes the place of the registered
 * special banner.
 */
using UnityEngine;
using System;
using Heyzap;
using PromotSystem;
using DG.Tweening;

public class ZallalinSDK : MonoBehaviour {

	public enum InterstitialAdsType
	{
		InterstitialHouseAd,
		InterstitialHeyzapAds,
		InterstitialUnityAds
	}

	/// <summary>
	/// When set, a requested interstitial falls back to the house ad if no Heyzap interstitial is
	/// ready.
	/// </summary>
	public bool showHouseAdWhileNoInterstitialAds =false;


	/// <summary>
	/// With this set, any recorded purchase of any item switches off banner and interstitial ads
	/// after start and after each buy; house ads stay as they are.
	/// </summary>
	public bool alwayCloseAllAdsAfterPurchaseSuccess = true;


	/// <summary>
	/// Inspector values are only defaults: InitAd replaces them with values saved in PlayerPrefs
	/// once an Open or Close method has stored one.
	/// </summary>
	public bool isAdmobBannerOpen=true;
	public bool isAdmobInterstitialOpen=true;

	public bool isHouseadOpen=true;


    public void Reset()
    {
        gameObject.name = typeof(ZallalinSDK).ToString();
    }

	private static ZallalinSDK instance;


	/// <summary>
	/// Set by BillItem and read by OnBuy, so only the latest caller of BillItem is notified; the
	/// store callback carries no target.
	/// </summary>
	ZallalinComponent purchaseResultMessTarget;
	ZallalinComponent rewardResultMessTarget;

	private bool _canRestore = false;


	#region interface

	/// <summary>
	/// Writes to PlayerPrefs only when the value changes; once true, nothing in this class sets it
	/// back to false.
	/// </summary>
	public bool canRestoreFlag
	{
		get{
			return _canRestore;
		}
		private set {
			if (_canRestore != value) {
				_canRestore = value;
				PlayerPrefs.SetInt ("CanRestorePurchaseItem", _canRestore ? 1 : 0);
			}
		}
	}

	public void InitCanRestoreFlag()
	{
		_canRestore = PlayerPrefs.GetInt ("CanRestorePurchaseItem", 0) == 1;
	}

	public void RestoreTransactions()
	{
		// Completes later through onTransactionsRestoredEvent, attached in InitBill.
		Unibiller.restoreTransactions();
	}

	public void onTransactionsRestoredEvent(bool result)
	{
		if (result) {
			canRestoreFlag=result;
			MessageBox.ShowTip("Restore Purchase success!","OK");
			Debug.Log("Can Be Restore items");
		} else {
			Debug.Log("Restore Transactions Fail");
		}
	}



	public bool IsInterstitialAdReady()
	{
			return HeyzapAdsManager.IsInterstitialAdReady();
	}

	public bool IsRewardAdReady()
	{
			return HeyzapAdsManager.IsRewardAdReady();
	}

	public void WatchRewardAd(ZallalinComponent target)
	{
		rewardResultMessTarget = target;
		HeyzapAdsManager.Instance().ShowRewardAd(WatchRewardAdComplete);
	}


    /// <summary>
    /// FindObjectsOfType returns only active objects, so a target destroyed or deactivated during
    /// the ad gets no callback.
    /// </summary>
    public void WatchRewardAdComplete()
	{
		ZallalinComponent[] componentSet = FindObjectsOfType<ZallalinComponent> ();
		foreach (ZallalinComponent component in componentSet) {
			if(component == rewardResultMessTarget)
			{
				rewardResultMessTarget.OnRewardAdCompleted();
			}
		}
	}



	public void CheckRequireItems()
	{
		HeyzapAdsManager.Instance ();

		// Spawns the Unibill resource only when billing is not initialised and no UnibillDemo
		// exists, so it is not created twice.
		if (!Unibiller.Initialised && FindObjectOfType<UnibillDemo>() == null) {
			Instantiate (Resources.Load ("Unibill"));
		}

		PromotSystemManagers.Instance ();

	}

	#endregion

	void Awake()
	{
		// Any other SDK object is destroyed at once and returns before initialisation, so the
		// setup below runs only for the surviving instance.
		if (instance != null && instance != this)
		{
			GameObject.DestroyImmediate(this.gameObject);
			return;
		} 
		else
		{
			instance = this;
		}
		
		DontDestroyOnLoad(this.gameObject);

		InitAd ();

		InitGoogleAnalytics ();
		
		InitBill ();

		CheckRequireItems ();

	}



	// Use this for initialization
	void Start () {
		// Invoke finds CheckAdState by name, so renaming that method breaks this call.
		Invoke ("CheckAdState", 0.5f);
	}
	
	// Update is called once per frame
	void Update () {
		CheckPromotBannerState (specialPromotBannerOptionBanner);
	}

    GameObject specialPromotBannerOptionBanner;

	static void CheckPromotBannerState(GameObject specialitem)
	{
		// Becomes true only when the banner switch is on, Heyzap wants a banner, a special banner
		// is registered and a promot banner is ready; the special object is then locked, and it is
		// unlocked when no promot banner is ready.
		bool promotBannerReady = false;
		if (Instance ().isAdmobBannerOpen) {
			if (HeyzapAdsManager.IsWantShowShowBanner ()) {
				if (specialitem != null ) {
					if(PromotSystemManagers.Instance().IsPromotBannerReady())
					{
						LockBanner(specialitem);
						promotBannerReady=true;
					}
					else
					{
						UnLockBanner(specialitem);
					}
				}
			}
		}

		if (promotBannerReady) {
			// CheckBannerOptions runs first on each ready frame and updates the saved options; the
			// promot banner is shown again if they changed or it is not on screen.
			if(!CheckBannerOptions( HeyzapAdsManager.preBannerPosition,ref PromotSystemManagers.preBannerShowOptions) || !PromotSystemManagers.IsInShowingBanner()){
				PromotSystemManagers.Instance().ShowBannerAd();
			}

		} else {
			if(PromotSystemManagers.IsInShowingBanner()){
				PromotSystemManagers.Instance().HideBannerAd();
			}
		}

	

	}

	/// <summary>
	/// Returns true when the stored options already match, otherwise rewrites them through ref and
	/// returns false. Any position other than "top" maps to bottom and size is always smart banner:
	/// stored top with "bottom" passed becomes bottom and returns false.
	/// </summary>
	static bool CheckBannerOptions(string bannerPosition,ref PromotBannerShowOptions promotBannerOption)
	{
		bool sameFlag = true;
		PromotBannerPosition promotBannerPosition = bannerPosition=="top"?PromotBannerPosition.top:PromotBannerPosition.bottom;
		if (promotBannerOption.Position != promotBannerPosition) {
			
			promotBannerOption.Position=promotBannerPosition;
			sameFlag=false;
		}
		PromotBannerType promotBannerType=PromotBannerType.SMART_BANNER;
		if (promotBannerOption.Size != promotBannerType) {
			
			promotBannerOption.Size=promotBannerType;
			sameFlag=false;
		}

		return sameFlag;
	}

	void CheckAdState()
	{

		Debug.Log ("Check Ad State : " + alwayCloseAllAdsAfterPurchaseSuccess+ " --> "+ Time.time);
		// TotalPurchaseCount sums over all items, so one purchase of any single item reaches this
		// branch.
		if (alwayCloseAllAdsAfterPurchaseSuccess && TotalPurchaseCount () > 0) {
				CloseAdMobeBannerAllTheTime ();
				CloseAdMobeInterstitialAllTheTime ();
		}
	}

	void InitGoogleAnalytics()
	{
	}
	

	void InitBill()
	{
		InitCanRestoreFlag ();
		// The lambda drops the purchased item, so OnBuy relies on purchaseResultMessTarget from
		// BillItem. Both handlers are attached before Initialise.
		Unibiller.onPurchaseCompleteEvent += (item) => OnBuy ();
		Unibiller.onTransactionsRestored += onTransactionsRestoredEvent;
		Unibiller.Initialise ();
	}





	#region billing





	public void BillItem(ZallalinComponent target,string id)
	{
		purchaseResultMessTarget = target;
		// An owned non-consumable skips the store and is reported as bought at once.
		if (!CheckRestoreItem (id)) {
			Unibiller.initiatePurchase (id, string.Empty);
		} else {
			OnBuy ();
		}
	}


	public bool CheckRestoreItem(string id,System.Action<string> restoreAction=null)
	{
		PurchasableItem item;
		bool isRestore = false;

		// Outside the editor, owned items count only after a successful restore has set
		// canRestoreFlag.
		if(canRestoreFlag || Application.isEditor){
			item = Unibiller.GetPurchasableItemById (id);
			if(item != null){
				if(item.PurchaseType == PurchaseType.NonConsumable && Unibiller.GetPurchaseCount(item)>0)
				{
					Debug.LogError(id + " has purchse before. receipt:"+ item.receipt +" --> canRestoreFlag:"+ canRestoreFlag+ " --> Time "+ Time.realtimeSinceStartup);
					isRestore = true;
				}

			}
		}

		if (isRestore && restoreAction != null) {
			restoreAction (id);
		}
		return isRestore;

	}

	public void OnBuy()
	{

		// Ads are switched off first, so the target's BuySucceeded and the later refresh both see
		// the new state.
		CheckAdState ();
		if (purchaseResultMessTarget != null) {
			 purchaseResultMessTarget.BuySucceeded ();
		} else {
			Debug.LogError("Null Error purchaseResultMessTarget" + Time.time);
		}

		// The refresh waits half a second, ignoring time scale, and runs even when no target was
		// set.
		DOVirtual.DelayedCall (0.5f, () => {
			FreashZallalinComponents();
		},true);
	}





	#endregion


	#region Ad



	void InitAd()
	{
		// The current field value is the default, so a fresh install keeps the inspector setting;
		// stored 0 means off, any other value on.
		isAdmobBannerOpen = PlayerPrefs.GetInt("IsZallalinSDKBannerOpen",isAdmobBannerOpen ? 1 : 0) != 0;
		isAdmobInterstitialOpen = PlayerPrefs.GetInt("IsZallalinSDKInterstitialOpen",isAdmobInterstitialOpen ? 1 : 0) != 0;
		isHouseadOpen= PlayerPrefs.GetInt("IsZallalinSDKHouseAdOpen", isHouseadOpen ? 1 : 0) != 0;
	}




	public void CloseAdMobeBannerAllTheTime()
	{
		// The Open and Close methods persist the switch and set the field but refresh no
		// components; FreashZallalinComponents does that.
		PlayerPrefs.SetInt("IsZallalinSDKBannerOpen",0);
		Debug.Log(GetType().ToString() + " - CloseAdMobeBannerAllTheTime() Fired");
		isAdmobBannerOpen=false;
	}
	public void OpenAdMobeBannerAllTheTime()
	{
		PlayerPrefs.SetInt("IsZallalinSDKBannerOpen",1);
		Debug.Log(GetType().ToString() + " - OpenAdMobeBannerAllTheTime() Fired");
		isAdmobBannerOpen=true;
	}

	public void CloseAdMobeInterstitialAllTheTime()
	{
		PlayerPrefs.SetInt("IsZallalinSDKInterstitialOpen",0);
		Debug.Log(GetType().ToString() + " - CloseAdMobeInterstitialAllTheTime() Fired");
		isAdmobInterstitialOpen=false;
	}
	public void OpenAdMobeInterstitialAllTheTime()
	{
		PlayerPrefs.SetInt("IsZallalinSDKInterstitialOpen",1);
		Debug.Log(GetType().ToString() + " - OpenAdMobeInterstitialAllTheTime() Fired");
		isAdmobInterstitialOpen=true;
	}

	public void CloseHouseAdAllTheTime()
	{
		PlayerPrefs.SetInt("IsZallalinSDKHouseAdOpen", 0);
		Debug.Log(GetType().ToString() + " - CloseHouseAdAllTheTime() Fired");
		isHouseadOpen=false;
	}

	public void OpenHouseAdAllTheTime()
	{
		PlayerPrefs.SetInt("IsZallalinSDKHouseAdOpen", 1);
		Debug.Log(GetType().ToString() + " - OpenHouseAdAllTheTime() Fired");
		isHouseadOpen=true;
	}

	public void FreashZallalinComponents()
	{
		ZallalinComponent[] componentSet = FindObjectsOfType<ZallalinComponent> ();
		foreach (ZallalinComponent component in componentSet) {
			component.FreashData();
		}
	}
	public void change_priority(int num)
	{

	}
	
	public void ShowInterstitialAds(InterstitialAdsType adType)
	{
		// Conflicting objects are hidden before the switch check, so this happens even when
		// interstitials are off.
		InterstitialAdConflictObjects.HideAllConflictObjects ();
		Debug.Log(string.Format("ShowInterstisialAdmob : {0} --> ad type :{1}, interstital Ad State: {2}, show house while no interstitial ads:{3}, enablePromot {4}, IsPromotReady {5}, --> Time : {6}",isAdmobInterstitialOpen,adType.ToString(),IsInterstitialAdReady(),showHouseAdWhileNoInterstitialAds,PromotSystemManagers.Instance().enablePromot,IsPromotReady(),Time.time));
		// Order of choice: a promot ad when promot is enabled and ready, then the house ad when
		// requested or as fallback, otherwise Heyzap.
		if(isAdmobInterstitialOpen) {
			
			if(PromotSystemManagers.Instance().enablePromot && IsPromotReady()){
				ShowPromotAd();
			}
			else if(adType == InterstitialAdsType.InterstitialHouseAd || (showHouseAdWhileNoInterstitialAds&& !IsInterstitialAdReady()) )
			{
				vg_interstitial.ShowInterstitialHouseAd();
				
			}
			else{
				HeyzapAdsManager.Instance().ShowInterstitialAds();
			}
		}
	}

	public static void ShowPromotAd()
	{
		// Int bounds give 0 to 99, so 51 of 100 rolls (0 through 50) try the promot interstitial.
		// A roll of 73 or an unready interstitial falls to the full-screen ad; if that is not
		// ready either, nothing is shown.
		int promotParam = UnityEngine.Random.Range (0, 100);
		if (promotParam <= 50 && PromotSystemManagers.Instance().IsPromotInterstitialReady ()) {
			PromotSystemManagers.Instance().ShowInterstitialAds();
		} else if (PromotSystemManagers.Instance().IsPromotFullScreenInterstitialReady ()) {
			PromotSystemManagers.Instance().ShowFullScreenInterstitialAds();
		}

	}

	public static bool IsPromotReady()
	{
		return (PromotSystemManagers.Instance().IsPromotInterstitialReady () || PromotSystemManagers.Instance().IsPromotFullScreenInterstitialReady ());
	}


	public void AddSpecialPromotBannerOptionComponent(ZallalinAdMobBanner target)
	{
		Debug.Log ("AddSpecialPromotBannerOption " + target.promotBannerOption + " --> Pre Special"+(specialPromotBannerOptionBanner!=null?specialPromotBannerOptionBanner.name:" null") + " --> Time " + Time.time);
		// Banners with option None are ignored; the most recent other banner replaces any earlier
		// one.
		if (target.promotBannerOption != ZallalinAdMobBanner.PromotBannerOption.None) {
			specialPromotBannerOptionBanner =target.gameObject;
		}
	}

	public void RemoveSpecialPromotBannerOptionComponent(ZallalinAdMobBanner target)
	{
		Debug.Log ("RemoveSpecialPromotBannerOption " + target.promotBannerOption + " --> Pre Special"+(specialPromotBannerOptionBanner!=null?specialPromotBannerOptionBanner.name:" null")+ " --> Time " + Time.time);
		// Only the registered banner can clear itself; removing another banner leaves the
		// registration in place.
		if (specialPromotBannerOptionBanner != null ) {
			if(specialPromotBannerOptionBanner == target.gameObject)
			{
				UnLockBanner(specialPromotBannerOptionBanner);
				specialPromotBannerOptionBanner=null;
			}
			       
		}
	}


	public void LoadBannerAd(Heyzap.HZBannerShowOptions options,bool hide=false)
	{
		Debug.Log (string.Format("LoadBannerAd : {0} --> Hide : {1} --> Time :{2}",isAdmobBannerOpen, hide, Time.time));
		if (isAdmobBannerOpen) {
			HeyzapAdsManager.Instance().LoadBanner(options,hide);
		}
	}

	public void ShowBannerAd(Heyzap.HZBannerShowOptions options)
	{
		Debug.Log ("ShowBanner : " + isAdmobBannerOpen + "--> Time :" + Time.time);
		if (isAdmobBannerOpen) {
			HeyzapAdsManager.Instance().ShowBannerAd(options);
		}

	}

	public void HideBannerAd()
	{
		
		Debug.Log ("HideBannerAd : --> Time :" +  Time.time);
			HeyzapAdsManager.Instance().HideBannerAd();
	}

	public void DestroyBannerAd()
	{
		Debug.Log ("DestroyBannerAd : --> Time :" +  Time.time);

		HeyzapAdsManager.Instance().DestroyBannerAd();
	}


	public static void LockBanner(GameObject item)
	{
		HeyzapAdsManager.LockBanner (item);
	}
	
	public static void UnLockBanner(GameObject item)
	{
		HeyzapAdsManager.UnLockBanner (item);
	}

	#endregion




	#region
	
	public static ZallalinSDK Instance()
	{
		if (instance == null) {
			instance = FindObjectOfType<ZallalinSDK>();
			if(instance != null)
			{
				firstInit =  false;
			}
		}
		// Creation happens at most once per run because firstInit is cleared; if this instance is
		// later destroyed and none is in the scene, the method returns null.
		if (instance == null && firstInit) {
			firstInit =  false;
			// The prefab is looked up by the type name; without one a bare GameObject gets the
			// component, whose Awake then runs the full setup.
			ZallalinSDK zallalinSDKPrefab = Resources.Load<ZallalinSDK>(typeof(ZallalinSDK).ToString());
			if(zallalinSDKPrefab != null)
			{
				instance = Instantiate(zallalinSDKPrefab);
			}
			else
			{
				GameObject zallalinSDK = new GameObject();
				instance = zallalinSDK.AddComponent<ZallalinSDK>();
			}
			instance.name = "ZallalinSDK";
			return instance;
		} else {
			return instance;
		}
	}

	public int TotalPurchaseCount()
	{
        PurchasableItem[] items = Unibiller.AllPurchasableItems;


        int totalCount = 0;
        int itemCount = 0;
        string result = string.Empty;
        for (int i = 0; i < items.Length; i++)
        {
            itemCount = Unibiller.GetPurchaseCount(items[i]);
            totalCount += itemCount;
            result += "id : " + items[i].Id + ", Count : " + itemCount +" \n";
        }

        result = "Total Purchase Count : " + totalCount + "\n" + result;

        Debug.Log(result);

        return totalCount;
    }


	private static bool firstInit = true;
	#endregion
}
