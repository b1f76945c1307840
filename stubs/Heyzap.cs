// Stand-in for the Heyzap ad-mediation SDK, which no registry serves and which needs a phone and ad networks: a plain
// ad service. A fetch makes one ad of its kind available and tells the listener; showing an available ad tells the
// listener that it showed and closed and uses it up (a rewarded one also reports "incentivized_result_complete");
// showing the banner loads it the first time ("banner-loaded"); Hide and Destroy do what they say. A test may make
// the next fetch fail (FailNextFetch), which reports "fetch_failed".
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Heyzap
{
	public class HeyzapAds
	{
		static bool failNextFetch;

		public static void Start (string publisherId, int options)
		{
			Debug.Log ("Heyzap stand-in: started for publisher " + publisherId);
		}

		public static void ShowDebugLogs ()
		{
		}

		public static void ShowThirdPartyDebugLogs ()
		{
		}

		public static void ShowMediationTestSuite ()
		{
			Debug.Log ("Heyzap stand-in: mediation test suite shown");
		}

		/// <summary>For tests: the next fetch or banner load fails.</summary>
		public static void FailNextFetch ()
		{
			failNextFetch = true;
		}

		internal static bool FetchFails ()
		{
			bool fails = failNextFetch;
			failNextFetch = false;
			return fails;
		}
	}

	/// <summary>One kind of ad: its listener and whether an ad is loaded.</summary>
	class AdUnit
	{
		static Dictionary<Type, AdUnit> units = new Dictionary<Type, AdUnit> ();
		public HZAd.AdDisplayListener listener;
		public bool available;

		public static AdUnit Of (Type kind)
		{
			if (!units.ContainsKey (kind))
			{
				units[kind] = new AdUnit ();
			}
			return units[kind];
		}

		public void Tell (string adState)
		{
			if (listener != null)
			{
				listener (adState, string.Empty);
			}
		}
	}

	public class HZAd
	{
		public delegate void AdDisplayListener (string adState, string adTag);
	}

	public class HZAd<T> : HZAd
	{
		internal static AdUnit Unit { get { return AdUnit.Of (typeof (T)); } }

		public static void SetDisplayListener (AdDisplayListener listener)
		{
			Unit.listener = listener;
		}

		public static void Fetch ()
		{
			Unit.available = !HeyzapAds.FetchFails ();
			Unit.Tell (Unit.available ? "available" : "fetch_failed");
		}

		public static bool IsAvailable ()
		{
			return Unit.available;
		}

		protected static void ShowAd (params string[] results)
		{
			if (!Unit.available)
			{
				Unit.Tell ("failed");
				return;
			}
			Unit.available = false;
			Debug.Log ("Heyzap stand-in: " + typeof (T).Name + " shown and closed");
			Unit.Tell ("show");
			Array.ForEach (results, Unit.Tell);
			Unit.Tell ("hide");
		}
	}

	public class HZInterstitialAd : HZAd<HZInterstitialAd>
	{
		public static void Show ()
		{
			ShowAd ();
		}
	}

	public class HZIncentivizedAd : HZAd<HZIncentivizedAd>
	{
		public static void Show ()
		{
			ShowAd ("incentivized_result_complete");
		}
	}

	public class HZBannerShowOptions
	{
		public string Position = "bottom";
	}

	public class HZBannerAd : HZAd<HZBannerAd>
	{
		/// <summary>What a player would see of the banner.</summary>
		public static bool isShowing;
		public static string shownPosition;

		public static void ShowWithOptions (HZBannerShowOptions options)
		{
			bool loading = !Unit.available;
			if (loading && HeyzapAds.FetchFails ())
			{
				Unit.Tell ("fetch_failed");
				return;
			}
			Unit.available = true;
			if (!isShowing || shownPosition != options.Position)
			{
				Debug.Log ("Heyzap stand-in: banner shown at the " + options.Position);
			}
			isShowing = true;
			shownPosition = options.Position;
			if (loading)
			{
				Unit.Tell ("banner-loaded");
			}
		}

		public static void Hide ()
		{
			if (isShowing)
			{
				Debug.Log ("Heyzap stand-in: banner hidden");
			}
			isShowing = false;
		}

		public static void Destroy ()
		{
			Hide ();
			Unit.available = false;
		}
	}
}
