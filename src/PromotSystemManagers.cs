using UnityEngine;

namespace PromotSystem
{
	public enum PromotBannerPosition
	{
		top,
		bottom
	}

	public enum PromotBannerType
	{
		BANNER,
		SMART_BANNER
	}

	public class PromotBannerShowOptions
	{
		public PromotBannerPosition Position;
		public PromotBannerType Size;
	}

	/// <summary>
	/// The game's own promotion banner, interstitial and full-screen interstitial, assigned in the scene; each is ready
	/// when present.
	/// </summary>
	public class PromotSystemManagers : MonoBehaviour {

		public bool enablePromot = false;

		public GameObject promotBanner;
		public GameObject promotInterstitial;
		public GameObject promotFullScreenInterstitial;

		/// <summary>
		/// Where and how the promotion banner shows; ZallalinSDK keeps it in step with the ad banner.
		/// </summary>
		public static PromotBannerShowOptions preBannerShowOptions = new PromotBannerShowOptions ();

		private static PromotSystemManagers instance;
		private static bool firstInit = true;

		public static PromotSystemManagers Instance()
		{
			if (instance == null) {
				instance = FindObjectOfType<PromotSystemManagers> ();
				if (instance != null) {
					firstInit = false;
				}
			}
			// Created once per session, as ZallalinSDK.Instance does.
			if (instance == null && firstInit) {
				firstInit = false;
				instance = new GameObject (typeof(PromotSystemManagers).ToString ()).AddComponent<PromotSystemManagers> ();
			}
			return instance;
		}

		public static bool IsInShowingBanner()
		{
			return instance != null && instance.promotBanner != null && instance.promotBanner.activeSelf;
		}

		public bool IsPromotBannerReady()
		{
			return promotBanner != null;
		}

		public bool IsPromotInterstitialReady()
		{
			return promotInterstitial != null;
		}

		public bool IsPromotFullScreenInterstitialReady()
		{
			return promotFullScreenInterstitial != null;
		}

		public void ShowBannerAd()
		{
			Debug.Log ("Show Promot Banner : " + preBannerShowOptions.Position + " --> Time " + Time.time);
			promotBanner.SetActive (true);
		}

		public void HideBannerAd()
		{
			promotBanner.SetActive (false);
		}

		public void ShowInterstitialAds()
		{
			promotInterstitial.SetActive (true);
		}

		public void ShowFullScreenInterstitialAds()
		{
			promotFullScreenInterstitial.SetActive (true);
		}
	}
}
