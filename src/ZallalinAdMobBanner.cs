/*
 * Drives one banner ad through ZallalinSDK: it loads or shows on Start, closes when
 * MoreGamesManager raises its show event, loads again on the close event, and closes on disable. A
 * banner with a promot option other than None registers itself with the SDK as the special banner.
 * FreashData follows the SDK's persistent banner switch.
 */
using UnityEngine;
using ZenmerexGames.MoreGames;
using ZenmerexGames.Common;

public class ZallalinAdMobBanner : ZallalinComponent {

	public enum PromotBannerOption
	{
		None,
		ForcePromotBanner
	}

	public enum BannerPosition
	{
		top,
		bottom
	}


    [SerializeField]
	Heyzap.HZBannerShowOptions bannerSize = new Heyzap.HZBannerShowOptions();
	public PromotBannerOption promotBannerOption=PromotBannerOption.None;
	public BannerPosition bannerPosition;
	public bool moreGamesHasShowFlag;
	public bool destroyToClose;
	private MoreGamesManager moreGamesManager;

    /// <summary>
    /// Shared by every banner instance: the first LoadBannerAd in a run always loads, and later
    /// calls load only when no banner is ready and otherwise just show it.
    /// </summary>
    private static bool hasInitAdmob = false;

	public Heyzap.HZBannerShowOptions ShowOption
	{
		// Copies the enum name, such as "top", into the options on every read, so a change to
		// bannerPosition takes effect on the next call.
		get {
			bannerSize.Position = bannerPosition.ToString ();
			return bannerSize;
		}
	}

	public bool isBannerAdReadyFlag
	{
		get {
			return HeyzapAdsManager.IsBannerAdsReady (ShowOption);
		}
	}

	#region MonoBehaviour implementation

	void OnEnable()
	{
		Singleton<MoreGamesManager>.GetInstance().ShowEventHandler.AddListener(OnMoreGamesShow);
		Singleton<MoreGamesManager>.GetInstance().CloseEventHandler.AddListener(OnMoreGamesHide);
		moreGamesManager=Singleton<MoreGamesManager>.GetInstance();
		
	}
	
	void OnDisable()
	{
		if (moreGamesManager != null) {
			moreGamesManager.ShowEventHandler.RemoveListener (OnMoreGamesShow);
			moreGamesManager.CloseEventHandler.RemoveListener (OnMoreGamesHide);
		}
		CloseBanner ();
	}
    void Start()
    {
		LoadBannerAd ();
    }

	#endregion



	
	public void LoadBannerAd()
	{
		if (!hasInitAdmob || !isBannerAdReadyFlag) {
			hasInitAdmob = true;
			ZallalinSDK.Instance ().LoadBannerAd (ShowOption, moreGamesHasShowFlag);
		} else if(!moreGamesHasShowFlag){
			ZallalinSDK.Instance ().ShowBannerAd (ShowOption);
		}

		ZallalinSDK.Instance ().AddSpecialPromotBannerOptionComponent (this);
	}




	void OnMoreGamesShow () {
		moreGamesHasShowFlag = true;
		CloseBanner ();
	}
	
	void OnMoreGamesHide () {
		moreGamesHasShowFlag = false;
		 LoadBannerAd ();
	}
	public void CloseBanner()
	{
		if(ZallalinSDK.Instance () != null)
		{
			if(destroyToClose)
			{
				ZallalinSDK.Instance().DestroyBannerAd();
				// Destroying is followed by a hidden reload, so a banner is already loading for
				// the next show.
				ZallalinSDK.Instance().LoadBannerAd(ShowOption,true);

			}
			else
			{
				ZallalinSDK.Instance().HideBannerAd();
			}
			ZallalinSDK.Instance().RemoveSpecialPromotBannerOptionComponent(this);
		}
	}



	

	public override void FreashData ()
	{
		if (ZallalinSDK.Instance ().isAdmobBannerOpen) {
			LoadBannerAd();
		} else {
			CloseBanner();
		}
	}
}
