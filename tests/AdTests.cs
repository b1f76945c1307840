/*
 * Tests the ad layer end to end through the Play helper. Each test starts from Play.Reset or
 * Play.Start, finds scene objects by name, advances time with Engine.Frame or Engine.RunFrames,
 * and checks component state or counts log lines starting with a prefix via Play.Count. Play.Count
 * counts the whole log since the last reset, so expected counts within a test are cumulative.
 * Adding a call that logs the same prefix shifts every later expectation in that test.
 */
using System.Linq;
using Heyzap;
using PromotSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AdTests
{
	[Fact]
	public void SdkStartsFromInstanceSurvivesLevelLoadsAndClosesAdsHalfASecondAfterStartWhenSomethingWasBought ()
	{
		// Only Reset runs, so no scene is loaded; the SDK checked below is the one
		// ZallalinSDK.Instance returns.
		Play.Reset ();
		Unibiller.Initialise ();
		// The purchase and both prefs are recorded before the SDK starts, so its start-up reads
		// them: canRestoreFlag comes from CanRestorePurchaseItem = 1 and isHouseadOpen from the
		// house-ad key = 0.
		Unibiller.RecordPaidPurchase ("remove_ads");
		PlayerPrefs.SetInt ("CanRestorePurchaseItem", 1);
		PlayerPrefs.SetInt ("IsZallalinSDKHouseAdOpen", 0);
		new GameObject ().AddComponent<HeyzapAdsManager> ();
		ZallalinSDK sdk = ZallalinSDK.Instance ();
		Assert.Equal ("ZallalinSDK", sdk.name);
		Assert.True (sdk.canRestoreFlag && Unibiller.Initialised && !sdk.isHouseadOpen);
		Assert.NotNull (GameObject.FindObjectOfType<PromotSystemManagers> ());
		// At 0.48 s the banner and interstitial are still open, and by 0.48 + 0.06 = 0.54 s both
		// are closed, which brackets the half-second close.
		Engine.RunFrames (0.48f);
		Assert.True (sdk.isAdmobBannerOpen && sdk.isAdmobInterstitialOpen);
		Engine.RunFrames (0.06f);
		Assert.False (sdk.isAdmobBannerOpen || sdk.isAdmobInterstitialOpen);
		// A duplicate SDK component plus a level load checks that only the first instance lives on
		// and stays the one Instance returns.
		ZallalinSDK second = new GameObject ().AddComponent<ZallalinSDK> ();
		Application.LoadLevel ("next");
		Engine.Frame ();
		// Unity's overloaded == reports destroyed objects as null, so Assert.True with == is used
		// rather than Assert.Null.
		Assert.True (second == null);
		Assert.True (sdk != null);
		Assert.Same (sdk, ZallalinSDK.Instance ());
	}

	[Fact]
	public void ShowAdsAndTheGameSceneStartShowTheMediatedInterstitial ()
	{
		Play.Start ();
		Play.Get<HeyzapAdsTestDemo> ("AdPanel").ShowAds ();
		Assert.Equal (1, Play.Count ("Heyzap stand-in: HZInterstitialAd shown"));
		// The game scene's start shows the interstitial with count set to 1, raising the
		// cumulative shown count from 1 to 2.
		ZallalinDemoScene.count = 1;
		Play.Get<ZallalinDemoScene> ("Demo").LoadGameScene ();
		Engine.RunFrames (0.1f);
		Assert.Equal (2, Play.Count ("Heyzap stand-in: HZInterstitialAd shown"));
	}

	[Fact]
	public void InterstitialIsThePromotionThenTheHouseAdThenTheMediatedOneAndNothingWhenSwitchedOff ()
	{
		Play.Start ();
		ZallalinSDK sdk = ZallalinSDK.Instance ();
		GameObject conflict = new GameObject ();
		conflict.AddComponent<InterstitialAdConflictObjects> ();
		// The house-ad request deactivates the InterstitialAdConflictObjects holder, and this
		// first house ad logs two load lines.
		sdk.ShowInterstitialAds (ZallalinSDK.InterstitialAdsType.InterstitialHouseAd);
		Assert.False (conflict.activeSelf);
		Assert.Equal (2, Play.Count (" loadhttp://mads.example/"));
		// With the fallback on but an interstitial ready, the Heyzap ad is shown and the load
		// count stays at 2.
		sdk.showHouseAdWhileNoInterstitialAds = true;
		sdk.ShowInterstitialAds (ZallalinSDK.InterstitialAdsType.InterstitialHeyzapAds);
		Assert.Equal (1, Play.Count ("Heyzap stand-in: HZInterstitialAd shown"));
		// Auto refetch is turned off first so the forced failure leaves no interstitial ready; the
		// Heyzap request then falls back to a house ad, adding one load line (3).
		HeyzapAdsManager.Instance ().autoRefetchWhileFetchFail = false;
		HeyzapAds.FailNextFetch ();
		HZInterstitialAd.Fetch ();
		sdk.ShowInterstitialAds (ZallalinSDK.InterstitialAdsType.InterstitialHeyzapAds);
		Assert.Equal (3, Play.Count (" loadhttp://mads.example/"));
		// With promotion enabled and promotInterstitial null, the full-screen promotion is shown
		// instead of a house ad, so the load count stays 3.
		PromotSystemManagers promot = PromotSystemManagers.Instance ();
		promot.enablePromot = true;
		promot.promotInterstitial = null;
		sdk.ShowInterstitialAds (ZallalinSDK.InterstitialAdsType.InterstitialHouseAd);
		Assert.True (promot.promotFullScreenInterstitial.activeSelf);
		Assert.Equal (3, Play.Count (" loadhttp://mads.example/"));
		// With promotion off and the interstitial switched off for good, the request shows nothing
		// and logs no load.
		promot.enablePromot = false;
		sdk.CloseAdMobeInterstitialAllTheTime ();
		sdk.ShowInterstitialAds (ZallalinSDK.InterstitialAdsType.InterstitialHouseAd);
		Assert.Equal (3, Play.Count (" loadhttp://mads.example/"));
	}

	[Fact]
	public void RewardedVideoRewardsItsItemAndTheRewardButtonShowsOnlyWhileAVideoIsReady ()
	{
		Play.Start ();
		WatchUnityVideoAdItem item = Play.Get<WatchUnityVideoAdItem> ("WatchVideo");
		// With a video ready, the click completes at once, so both log lines are already in the
		// text, each after a line break.
		item.OnClickWatchVideo ();
		Assert.Equal ("\nWatchVideo-> OnClickWatchVideo\nWatchVideo-> OnRewardAdCompleted", item.testInfoText.text);
		// A failed incentivized fetch with no refetch leaves no video ready; after one frame the
		// reward button is hidden and the ready text reads False.
		HeyzapAdsManager.Instance ().autoRefetchWhileFetchFail = false;
		HeyzapAds.FailNextFetch ();
		HZIncentivizedAd.Fetch ();
		Engine.Frame ();
		Assert.False (Play.Get<HeyzapAdsTestDemo> ("AdPanel").rewardButton.activeSelf);
		Assert.Equal ("IsRewardAdReady : False", item.rewardVideoReadyInfo.text);
	}

	[Fact]
	public void RewardIsDroppedWhenItsTargetIsDestroyedBeforeTheVideoCompletes ()
	{
		Play.Start ();
		HeyzapAdsManager.Instance ().autoRefetchWhileFetchFail = false;
		HeyzapAds.FailNextFetch ();
		HZIncentivizedAd.Fetch ();
		WatchUnityVideoAdItem item = Play.Get<WatchUnityVideoAdItem> ("WatchVideo");
		item.OnClickWatchVideo ();
		// The item is destroyed after its click but before the video plays; the manager still logs
		// completion, yet the item's completion line never appears.
		GameObject.DestroyImmediate (item.gameObject);
		HZIncentivizedAd.Show ();
		Assert.Equal (1, Play.Count ("HeyzapAdsManager.ShowRewardVideo : Complete"));
		Assert.Equal (0, Play.Count ("WatchVideo-> OnRewardAdCompleted"));
	}

	[Fact]
	public void BannerShowsAtItsPositionFollowsTheSwitchAndCanBeDestroyedToClose ()
	{
		Play.Start ();
		// Clearing promotBanner keeps the promotion from holding the banner, so after one frame
		// the Heyzap banner shows at bottom.
		PromotSystemManagers.Instance ().promotBanner = null;
		Engine.Frame ();
		Assert.True (HZBannerAd.isShowing);
		Assert.Equal ("bottom", HZBannerAd.shownPosition);
		ZallalinAdMobBanner banner = Play.Get<ZallalinAdMobBanner> ("Banner");
		// With destroyToClose set, CloseBanner hides the banner but leaves it ready, so
		// LoadBannerAd can show it again without a new fetch.
		banner.destroyToClose = true;
		banner.CloseBanner ();
		Assert.False (HZBannerAd.isShowing);
		Assert.True (HeyzapAdsManager.IsBannerAdsReady ());
		banner.LoadBannerAd ();
		Assert.True (HZBannerAd.isShowing);
		// Switching the banner off only takes effect once FreashZallalinComponents applies it.
		ZallalinSDK.Instance ().CloseAdMobeBannerAllTheTime ();
		ZallalinSDK.Instance ().FreashZallalinComponents ();
		Assert.False (HZBannerAd.isShowing);
	}

	[Fact]
	public void AdPanelDrivesTheBannerAndAFailedBannerFetchIsFetchedAgainOnlyWithAutoRefetch ()
	{
		Play.Start ();
		PromotSystemManagers.Instance ().promotBanner = null;
		Engine.Frame ();
		HeyzapAdsTestDemo panel = Play.Get<HeyzapAdsTestDemo> ("AdPanel");
		panel.HideBannerAd ();
		Assert.False (HZBannerAd.isShowing);
		// After destroying the banner, a failed fetch with auto refetch on logs fetch_failed once,
		// then the refetch succeeds and the banner shows.
		panel.DestoryBanner ();
		HeyzapAds.FailNextFetch ();
		panel.ShowBannerAd ();
		Assert.Equal (1, Play.Count ("HeyzapAdsManager.BANNER: fetch_failed"));
		Assert.True (HZBannerAd.isShowing && HeyzapAdsManager.IsBannerAdsReady ());
		// With auto refetch off the same failure leaves the banner neither shown nor ready until
		// FetchAds fetches again.
		panel.ToggleAutoFetch (false);
		panel.DestoryBanner ();
		HeyzapAds.FailNextFetch ();
		panel.ShowBannerAd ();
		Assert.False (HZBannerAd.isShowing || HeyzapAdsManager.IsBannerAdsReady ());
		panel.FetchAds ();
		Assert.True (HeyzapAdsManager.IsBannerAdsReady ());
	}

	[Fact]
	public void ForcePromotBannerLocksTheAdBannerAndShowsThePromotionBannerWhileWanted ()
	{
		Play.Start ();
		PromotSystemManagers promot = PromotSystemManagers.Instance ();
		// With the promotion banner kept, it shows while the Heyzap banner stays hidden and a lock
		// by items is held.
		Assert.True (promot.promotBanner.activeSelf);
		Assert.False (HZBannerAd.isShowing);
		Assert.True (HeyzapAdsManager.HasLockByItems ());
		// Hiding the banner from the panel means it is no longer wanted, so the promotion banner
		// is gone after the next frame.
		Play.Get<HeyzapAdsTestDemo> ("AdPanel").HideBannerAd ();
		Engine.Frame ();
		Assert.False (promot.promotBanner.activeSelf);
	}

	[Fact]
	public void PromotionBannerTakesTopOrElseBottomAndAlwaysTheSmartSize ()
	{
		Play.Start ();
		// options is read once and checked again later, so the test relies on this same object
		// being updated in place.
		PromotBannerShowOptions options = PromotSystemManagers.preBannerShowOptions;
		Assert.Equal (PromotBannerPosition.bottom, options.Position);
		Assert.Equal (PromotBannerType.SMART_BANNER, options.Size);
		// A "top" request, then hiding the promotion and one frame, brings the promotion banner
		// back at top.
		ZallalinSDK.Instance ().ShowBannerAd (new HZBannerShowOptions { Position = "top" });
		PromotSystemManagers.Instance ().HideBannerAd ();
		Engine.Frame ();
		Assert.Equal (PromotBannerPosition.top, options.Position);
		Assert.True (PromotSystemManagers.IsInShowingBanner ());
		// "center" maps to bottom, and the size returns to SMART_BANNER even after being set to
		// BANNER.
		ZallalinSDK.Instance ().ShowBannerAd (new HZBannerShowOptions { Position = "center" });
		options.Size = PromotBannerType.BANNER;
		Engine.Frame ();
		Assert.Equal (PromotBannerPosition.bottom, options.Position);
		Assert.Equal (PromotBannerType.SMART_BANNER, options.Size);
	}

	[Fact]
	public void BannerComesBackOnlyWhenTheLastLiveLockGoesAndOnlyIfWanted ()
	{
		Play.Start ();
		PromotSystemManagers.Instance ().promotBanner = null;
		Engine.Frame ();
		GameObject first = new GameObject (), second = new GameObject (), third = new GameObject ();
		ZallalinSDK.LockBanner (first);
		ZallalinSDK.LockBanner (second);
		ZallalinSDK.LockBanner (third);
		// Unlocking one of three holders leaves two locks, so the banner stays hidden.
		ZallalinSDK.UnLockBanner (first);
		Assert.False (HZBannerAd.isShowing);
		// Once the other holders are destroyed their locks no longer count, and ShowBannerAd shows
		// the banner.
		GameObject.DestroyImmediate (second);
		GameObject.DestroyImmediate (third);
		HeyzapAdsManager.Instance ().ShowBannerAd ();
		Assert.True (HZBannerAd.isShowing);
		// Hiding while locked means the banner is not wanted, so it stays hidden after the last
		// lock goes.
		ZallalinSDK.LockBanner (first);
		ZallalinSDK.Instance ().HideBannerAd ();
		ZallalinSDK.UnLockBanner (first);
		Assert.False (HZBannerAd.isShowing);
	}

	[Fact]
	public void HouseAdLoadsItsPictureAndFrameFromTheServerAndOpensItsLinkOnClick ()
	{
		Play.Start ();
		houseadnew houseAd = Play.Get<houseadnew> ("housead");
		Image image = houseAd.GetComponent<Image> ();
		// The loaded picture is 300 pixels wide, and its show is logged once to analytics.
		Assert.True (image.enabled && houseAd.houseAdFrameGraphics[0].enabled);
		Assert.Equal (300, image.sprite.texture.width);
		Assert.Equal (1, Play.Count ("Analytics Event : Item Show --> action : HouseAdBanner"));
		// The link opens within 0.1 s of the click, which is logged once.
		houseAd.OnClick ();
		Engine.RunFrames (0.1f);
		Assert.Equal ("http://mads.example/landing.php?s=YOUR_BANNER_ID", Engine.openedURLs.Last ());
		Assert.Equal (1, Play.Count ("Analytics Event : Item Click --> action : HouseAdBanner"));
	}

	/// <summary>
	/// Asks vg_interstitial for a house ad and runs 0.1 s so its load can finish. Returns the last
	/// houseadnew FindObjectsOfType gives, or null if there is none.
	/// </summary>
	static houseadnew NewHouseAd ()
	{
		vg_interstitial.ShowInterstitialHouseAd ();
		Engine.RunFrames (0.1f);
		return GameObject.FindObjectsOfType<houseadnew> ().LastOrDefault ();
	}

	[Fact]
	public void HouseAdHidesOnBadAnswersAndWhenSwitchedOffOrPromotingShowsByCountAndChanceAndLoadsWhenSwitchedBackOn ()
	{
		Play.Start ();
		// An unexpected answer logs one error and leaves the image without a sprite.
		HouseAdServer.adReply = "no ad";
		Assert.Null (NewHouseAd ().GetComponent<Image> ().sprite);
		Assert.Equal (1, Play.Count ("house ad Error: unexpected response"));
		// A reply naming a missing picture fails on the HTTP 404 and also leaves no sprite.
		HouseAdServer.adReply = "ok-vg-http://mads.example/click.php-vg-http://mads.example/missing.png";
		Assert.Null (NewHouseAd ().GetComponent<Image> ().sprite);
		Assert.Equal (1, Play.Count ("house ad Error:Response status code does not indicate success: 404"));
		HouseAdServer.adReply = null;
		houseadnew template = GameObject.FindObjectOfType<vg_interstitial> ().houseAdTemplate.GetComponent<houseadnew> ();
		// With showCount {1, 2}, five house ads in a row get scale x 0, 1, 0, 0, 1, so only the
		// second and fifth are visible.
		template.showCount = new[] { 1, 2 };
		Assert.Equal (new[] { 0f, 1f, 0f, 0f, 1f }, Enumerable.Range (0, 5).Select (i => NewHouseAd ().transform.localScale.x));
		// With no counts and a zero chance, the ad is created but scaled to 0.
		template.showCount = new int[0];
		template.showChangce = 0;
		Assert.Equal (0, NewHouseAd ().transform.localScale.x);
		// Neither call below adds a houseadnew: the first is blocked by promotion, the second by
		// the house-ad switch.
		int shown = GameObject.FindObjectsOfType<houseadnew> ().Length;
		PromotSystemManagers.Instance ().enablePromot = true;
		NewHouseAd ();
		PromotSystemManagers.Instance ().enablePromot = false;
		ZallalinSDK.Instance ().CloseHouseAdAllTheTime ();
		NewHouseAd ();
		Assert.Equal (shown, GameObject.FindObjectsOfType<houseadnew> ().Length);
		// This copy becomes active while house ads are off; after switching them on, FreashData
		// loads its picture.
		houseadnew late = Object.Instantiate (template);
		late.gameObject.SetActive (true);
		Engine.RunFrames (0.1f);
		ZallalinSDK.Instance ().OpenHouseAdAllTheTime ();
		late.FreashData ();
		Engine.RunFrames (0.1f);
		Assert.NotNull (late.GetComponent<Image> ().sprite);
	}
}
