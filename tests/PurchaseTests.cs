/*
 * Tests purchases: the remove-ads button, restoring non-consumable items, the restore button, and
 * the ad switches saved in PlayerPrefs. Store results come from Unibiller calls. Results are read
 * from ZallalinSDK's open flags, PlayerPrefs and scene objects. The last test restarts with
 * Play.Reset(true) and Play.Load to show the switches carry over to the next run.
 */
using Heyzap;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class PurchaseTests
{
	[Fact]
	public void RemoveAdsStaysUnpaidUntilTheStoreTakesPaymentThenSwitchesTheAdsOffForGood ()
	{
		Play.Start ();
		ZallalinSDK sdk = ZallalinSDK.Instance ();
		PurchaseRemoveAdButton button = Play.Get<PurchaseRemoveAdButton> ("RemoveAds");
		bool tipShown = false;
		button.removeAdItemTipAction.AddListener (() => tipShown = true);
		// A click alone, even after a second, changes nothing: all ads stay open and the button
		// stays visible until payment is recorded.
		button.OnPurchaseClick ();
		Engine.RunFrames (1);
		Assert.True (sdk.isAdmobBannerOpen && sdk.isAdmobInterstitialOpen && sdk.isHouseadOpen && button.gameObject.activeSelf);
		// Freezing the time scale first shows the tip's delay still runs, ending between 0.4 s and
		// 0.6 s after payment.
		Play.Get<ZallalinDemoScene> ("Demo").SetTimeScaleFreeze ();
		Unibiller.RecordPaidPurchase ("remove_ads");
		Assert.False (sdk.isAdmobBannerOpen || sdk.isAdmobInterstitialOpen || sdk.isHouseadOpen);
		// The default of 1 means a missing key fails this check, not only a saved 1.
		Assert.Equal (0, PlayerPrefs.GetInt ("IsZallalinSDKBannerOpen", 1));
		Assert.False (button.gameObject.activeSelf);
		Assert.Empty (GameObject.FindObjectsOfType<houseadnew> ());
		Engine.RunFrames (0.4f);
		Assert.False (tipShown);
		Engine.RunFrames (0.2f);
		Assert.True (tipShown);
		Assert.False (HZBannerAd.isShowing || PromotSystem.PromotSystemManagers.IsInShowingBanner ());
	}

	[Fact]
	public void OwnedNonConsumableGoesStraightToOnBuyOnlyOnceRestoredAndBought ()
	{
		Play.Start ();
		ZallalinSDK sdk = ZallalinSDK.Instance ();
		// Restoring with nothing bought gives false; the next Play.Start clears this state.
		sdk.RestoreTransactions ();
		Assert.False (sdk.CheckRestoreItem ("remove_ads"));
		Play.Start ();
		sdk = ZallalinSDK.Instance ();
		Unibiller.RecordPaidPurchase ("remove_ads");
		// Payment without a restore also gives false; only restored and paid gives true and passes
		// the id to the callback.
		Assert.False (sdk.CheckRestoreItem ("remove_ads"));
		sdk.RestoreTransactions ();
		string restored = null;
		Assert.True (sdk.CheckRestoreItem ("remove_ads", id => restored = id));
		Assert.Equal ("remove_ads", restored);
		Assert.False (sdk.CheckRestoreItem ("unknown"));
		// The same item set to Consumable is not restorable.
		Unibiller.GetPurchasableItemById ("remove_ads").PurchaseType = PurchaseType.Consumable;
		Assert.False (sdk.CheckRestoreItem ("remove_ads"));
		Unibiller.GetPurchasableItemById ("remove_ads").PurchaseType = PurchaseType.NonConsumable;
		// Billing an owned, restored item logs no store purchase and goes straight to the item's
		// buy handling, which closes the house ad.
		sdk.BillItem (Play.Get<PurchaseRemoveAdButton> ("RemoveAds"), "remove_ads");
		Assert.Equal (0, Play.Count ("Unibill stand-in: the purchase"));
		Assert.False (sdk.isHouseadOpen);
	}

	[Fact]
	public void RestoreButtonSavesTheFlagAndShowsTheTipAndAFailureLeavesTheFlag ()
	{
		Play.Start ();
		Play.Get<RestorePurchaseButton> ("Restore").OnPointerUp (new PointerEventData ());
		Assert.Equal (1, PlayerPrefs.GetInt ("CanRestorePurchaseItem"));
		Assert.Equal ("Restore Purchase success!", Play.Get<Text> ("MessageBox").text);
		Play.Get<MessageBox> ("MessageBox").OnButtonClick ();
		Engine.Frame ();
		Assert.Null (GameObject.FindObjectOfType<MessageBox> ());
		// A failed restore event leaves the saved canRestoreFlag set.
		ZallalinSDK.Instance ().onTransactionsRestoredEvent (false);
		Assert.True (ZallalinSDK.Instance ().canRestoreFlag);
		// A RestorePurchaseButton created now deactivates its own GameObject within one frame.
		GameObject hidden = new GameObject ();
		hidden.AddComponent<RestorePurchaseButton> ();
		Engine.Frame ();
		Assert.False (hidden.activeSelf);
	}

	[Fact]
	public void AdSwitchesAreSavedAndReadAgainAtTheNextStartAndOneClosedTypeMakesRemoveAdsUnavailable ()
	{
		Play.Start ();
		ZallalinSDK sdk = ZallalinSDK.Instance ();
		// The first argument stands for the interstitial: only it closes, and CheckAvailable then
		// fails whenever it asks about a closed type.
		PurchaseRemoveAdButton.CloseAds (true, false, false);
		Assert.False (sdk.isAdmobInterstitialOpen);
		Assert.True (sdk.isAdmobBannerOpen && sdk.isHouseadOpen);
		Assert.False (PurchaseRemoveAdButton.CheckAvailable (true, false, false));
		Assert.True (PurchaseRemoveAdButton.CheckAvailable (false, true, true));
		sdk.CloseAdMobeBannerAllTheTime ();
		sdk.CloseHouseAdAllTheTime ();
		// Reset(true) keeps the saved prefs, so the next load reads all three switches as closed
		// and the remove-ads button is gone.
		Play.Reset (true);
		Play.Load ();
		sdk = ZallalinSDK.Instance ();
		Assert.False (sdk.isAdmobInterstitialOpen || sdk.isAdmobBannerOpen || sdk.isHouseadOpen);
		Assert.Null (GameObject.FindObjectOfType<PurchaseRemoveAdButton> ());
		Assert.False (PurchaseRemoveAdButton.CheckAvailable (false, true, false) || PurchaseRemoveAdButton.CheckAvailable (false, false, true));
		sdk.OpenAdMobeInterstitialAllTheTime ();
		sdk.OpenAdMobeBannerAllTheTime ();
		sdk.OpenHouseAdAllTheTime ();
		Assert.True (PurchaseRemoveAdButton.CheckAvailable (true, true, true));
	}
}
