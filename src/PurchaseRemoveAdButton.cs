/*
 * Sells removal of a chosen set of ad types and shows its button only while every chosen type is
 * still switched on. A click bills purchaseId through ZallalinSDK with this component as target,
 * so the SDK later calls BuySucceeded. That runs the extra actions, switches the chosen ads off
 * for good and starts the tip after half a second unless it already ran. Switching ads off
 * refreshes every active ZallalinComponent, and FreashData here re-runs the availability check, so
 * the button then hides itself.
 */
using UnityEngine;
using DG.Tweening;

public class PurchaseRemoveAdButton : ZallalinComponent {

	public string purchaseId;
	public bool removeInterstitailAd = true;
	public bool removeBannerAd = true;
	public bool removeHouseAd=true;

	public UnityEngine.Events.UnityEvent RemoveADAdditionAction = new UnityEngine.Events.UnityEvent ();
	public UnityEngine.Events.UnityEvent removeAdItemTipAction = new UnityEngine.Events.UnityEvent ();
	/// <summary>
	/// Set false when the tip action runs; after that ShowItemAniamtor does nothing.
	/// </summary>
	bool canShowItemTipAnimation = true;

	void Start () {
		CheckButtonState ();
	}


	void CheckButtonState()
	{
		bool available = CheckAvailable ();
		Debug.Log (gameObject.name + " -> CheckButtonState: " + available);
		this.gameObject.SetActive (available);

	}

	void Update () {
	
	}

	public void OnPurchaseClick()
	{
		// Checked again on click because the ad switches may have changed since the button was
		// last refreshed.
		if (CheckAvailable ()) {
			AnalyticsEvent.LogItemClickEvent (typeof(PurchaseRemoveAdButton).ToString ());
			ZallalinSDK.Instance ().BillItem (this, purchaseId);
		}
	}

	/// <summary>
	/// Called by ZallalinSDK.OnBuy after a purchase or a restored non-consumable.
	/// </summary>
	public override void BuySucceeded ()
	{
			AnalyticsEvent.LogItemSuccessEvent (typeof(PurchaseRemoveAdButton).ToString ());

		if (RemoveADAdditionAction != null) {
			RemoveADAdditionAction.Invoke ();
		}
		// Persists the switch-off first, then refreshes every ZallalinComponent so banners and
		// house ads react at once.
		CloseAds ();
		ShowItemAniamtor ();
	}

	public void ShowItemAniamtor()
	{
		if (!canShowItemTipAnimation) {
			return;
		}

		ShowItemAniamtorWithoutCheck ();
	}

	[ContextMenu ("ShowItemAniamtorWithoutDelay")]
	public void ShowItemAniamtorWithoutCheck()
	{
		
		// The final true makes the half-second wait ignore Time.timeScale, so the tip still
		// appears while the game is paused.
		DOVirtual.DelayedCall (0.5f, () => {
			ShowItemAniamtorWithoutDelay();
		}, true);
	}

	void ShowItemAniamtorWithoutDelay()
	{
		canShowItemTipAnimation = false;
		if (removeAdItemTipAction != null) {
			removeAdItemTipAction.Invoke ();
		}
	}




	public override void FreashData ()
	{
		CheckButtonState ();
	}


	public bool CheckAvailable()
	{
		return CheckAvailable (removeInterstitailAd, removeBannerAd,removeHouseAd);
	}

	[ContextMenu("CloseAds")]
	public void CloseAds()
	{
		CloseAds (removeInterstitailAd, removeBannerAd,removeHouseAd);
	}

	/// <summary>
	/// Returns false as soon as one selected type is already off. With interstitial and banner
	/// selected and the banner off, the result is false; with nothing selected it is true.
	/// </summary>
	public static bool CheckAvailable(bool removeInterstitailAd,bool removeBannerAd,bool removeHouseAd)
	{
		bool available = true;
		if (available && removeInterstitailAd  && !ZallalinSDK.Instance ().isAdmobInterstitialOpen) {
			available = false;
		}
		if (available && removeBannerAd && !ZallalinSDK.Instance ().isAdmobBannerOpen) {
			available = false;
		}
		if (available && removeHouseAd  && !ZallalinSDK.Instance ().isHouseadOpen) {
			available = false;
		}

		return available;
	}

	public static void CloseAds(bool removeInterstitailAd,bool removeBannerAd,bool removeHouseAd)
	{
		if (removeInterstitailAd) {
			ZallalinSDK.Instance ().CloseAdMobeInterstitialAllTheTime ();
		}
		if (removeBannerAd) {
			ZallalinSDK.Instance ().CloseAdMobeBannerAllTheTime ();
		}
		if (removeHouseAd) {
			ZallalinSDK.Instance ().CloseHouseAdAllTheTime ();
		}
		ZallalinSDK.Instance ().FreashZallalinComponents ();
	}
}
