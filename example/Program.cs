// The example host: it plays the engine's part that Unity plays for the add-on. It lays out the demo scene in code for
// any level name, starts in the cover scene ("cover"; the game scene is "game"), then reads lines from standard input
// until the end or Application.Quit, and runs one second of frames after each:
//   OBJECT METHOD [ARG]   calls that public method on a component of the named object, as a button or pointer would
//   tap X Y               presses the mouse there for one frame
//   escape                releases Escape for one frame
//   wait SECONDS          runs that many seconds of frames
//   look                  prints each active object with its text, image and position
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PromotSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ZenmerexGames.MoreGames;
using ZenmerexGames.Rateme;

public static class Program
{
	public static void Main ()
	{
		// BuildScene runs only when a pending level load finishes at the end of a frame, so the
		// builder must be set before the first LoadLevel.
		Engine.sceneBuilder = BuildScene;
		// LoadLevel only records the level name; the frames on the next line build the cover scene
		// and then give its components their first Start and Update passes.
		Application.LoadLevel ("cover");
		Engine.RunFrames (1);
		string line;
		// The loop ends at the end of input or once Application.Quit sets quitRequested, even if
		// more input lines are waiting.
		while (!Engine.quitRequested && (line = Console.ReadLine ()) != null)
		{
			// RemoveEmptyEntries makes repeated spaces harmless, and turns a blank line into an
			// empty array, which reaches the null case.
			string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
			try
			{
				Run (words);
			}
			catch (Exception e)
			{
				// Reflection wraps a called method's exception, so its inner message is printed.
				// Parse errors and missing words end up here too: "tap 5" fails on words[2].
				Console.WriteLine ("! " + (e.InnerException ?? e).Message);
			}
			// A full second of frames runs after every line, even a blank or failed one. At a 0.02
			// frame time that is Math.Round(1 / 0.02) = 50 frames.
			Engine.RunFrames (1);
		}
	}

	static void Run (string[] words)
	{
		switch (words.FirstOrDefault ())
		{
		case null:
			break;
		case "tap":
			// Tap only sets Input state, and the first frame of the run after this line clears it
			// again, so the press lasts exactly one frame.
			Engine.Tap (float.Parse (words[1]), float.Parse (words[2]));
			break;
		case "escape":
			Engine.ReleaseKey (KeyCode.Escape);
			break;
		case "wait":
			// The frame count is the seconds divided by the frame time and rounded: "wait 0.5"
			// runs 25 frames, then the usual second.
			Engine.RunFrames (float.Parse (words[1]));
			break;
		case "look":
			// Only active objects are listed, in creation order, so hidden panels and the house-ad
			// template do not appear until something activates them.
			foreach (GameObject item in GameObject.FindObjectsOfType<GameObject> ())
			{
				Text text = item.GetComponent<Text> ();
				Image image = item.GetComponent<Image> ();
				// Replacing newlines keeps each object on one output line. An image reads "off"
				// when disabled, the sprite texture's size when it has a sprite, and "blank"
				// otherwise.
				Console.WriteLine ("  {0} at {1}{2}{3}", item.name, item.transform.position, text != null ? " text: " + text.text.Replace ("\n", " | ") : "",
					image == null ? "" : " image: " + (!image.enabled ? "off" : image.sprite != null ? image.sprite.texture.width + "x" + image.sprite.texture.height : "blank"));
			}
			break;
		default:
			// A one-word line that is not a command has no words[1], so it throws and is reported
			// as an error.
			Call (words[0], words[1], words.Length > 2 ? words[2] : null);
			break;
		}
	}

	/// <summary>A PointerEventData parameter gets a new one; ARG goes to the other parameter as the type it takes.</summary>
	static void Call (string objectName, string methodName, string arg)
	{
		// The object name matches without regard to case. When several active objects share a
		// name, the first one made is used.
		GameObject target = GameObject.FindObjectsOfType<GameObject> ().FirstOrDefault (g => string.Equals (g.name, objectName, StringComparison.OrdinalIgnoreCase));
		foreach (Component component in target != null ? target.GetComponents<Component> () : new Component[0])
		{
			// Only public methods are searched. Overloads are tried in order until one has the
			// right count of parameters.
			foreach (MethodInfo method in component.GetType ().GetMethods ().Where (m => m.Name == methodName))
			{
				ParameterInfo[] parameters = method.GetParameters ();
				// Apart from PointerEventData parameters, the method must take exactly one
				// parameter when an ARG is given and none otherwise. For example, "RatemeHandler
				// Rate" matches Rate(), and OnPointerDown(PointerEventData) matches with no ARG.
				if (parameters.Count (p => p.ParameterType != typeof (PointerEventData)) == (arg == null ? 0 : 1))
				{
					// Convert.ChangeType turns the ARG text into the parameter's type, so "3"
					// becomes 3 for an int. A failed conversion throws without wrapping.
					method.Invoke (component, parameters.Select (p => p.ParameterType == typeof (PointerEventData) ? new PointerEventData () : Convert.ChangeType (arg, p.ParameterType)).ToArray ());
					return;
				}
			}
		}
		Console.WriteLine ("! no active object " + objectName + " with a public method " + methodName);
	}

	/// <summary>The demo scene, with the field values a Unity scene would hold; objects wake in this order.</summary>
	public static void BuildScene (string level)
	{
		// Collects every object made by make, so all of them can be activated together at the end.
		List<GameObject> scene = new List<GameObject> ();
		Func<string, GameObject> make = name =>
		{
			GameObject item = new GameObject (name);
			// Kept inactive so that adding components does not run Awake before their fields are
			// set.
			item.SetActive (false);
			scene.Add (item);
			return item;
		};
		// Hidden objects stay out of the scene list, so they remain inactive until game code shows
		// them.
		Func<string, string, GameObject> hidden = (name, text) =>
		{
			GameObject item = new GameObject (name);
			item.SetActive (false);
			item.AddComponent<Text> ().text = text;
			return item;
		};
		AudioClip click = new AudioClip { name = "click" };

		make ("HeyzapAdsManager").AddComponent<HeyzapAdsManager> ().publisher_id = "example-publisher";
		PromotSystemManagers promot = make ("PromotSystemManagers").AddComponent<PromotSystemManagers> ();
		promot.promotBanner = hidden ("PromotBanner", "Our other game!");
		promot.promotInterstitial = hidden ("PromotInterstitial", "Play our other game");
		promot.promotFullScreenInterstitial = hidden ("PromotFullScreenInterstitial", "Play our other game now");
		make ("ZallalinSDK").AddComponent<ZallalinSDK> ();
		RatemeHandler rateme = make ("RatemeHandler").AddComponent<RatemeHandler> ();
		rateme.gamePageUrl = "https://store.example/apps/zallalin-demo";
		rateme.prompt = hidden ("RatemePrompt", "Enjoying the game? RatemeHandler Rate / RatemeHandler Close");
		make ("RatemeLevelHandler").AddComponent<RatemeLevelHandler> ().ratemeLevels = new[] { "3", "10" };
		MoreGamesManager moreGames = make ("MoreGamesManager").AddComponent<MoreGamesManager> ();
		moreGames.panel = hidden ("MoreGamesPanel", "More games (MoreGamesManager Close)");
		moreGames.publisherUrl = "https://store.example/publisher/zallalin";
		// The template never becomes active itself; the interstitial clones it and activates the
		// clone.
		GameObject template = new GameObject ("HouseAdInterstitial");
		template.SetActive (false);
		AddHouseAd (template);
		make ("vg_interstitial").AddComponent<vg_interstitial> ().houseAdTemplate = template;

		ZallalinDemoScene demo = make ("Demo").AddComponent<ZallalinDemoScene> ();
		GameObject dot = make ("Dot");
		dot.AddComponent<Image> ();
		demo.dot = (RectTransform)dot.transform;
		demo.levelInputField = make ("LevelInput").AddComponent<InputField> ();
		demo.timeScaleText = make ("TimeScale").AddComponent<Text> ();
		demo.levelIndexInputField = make ("LevelIndexInput").AddComponent<InputField> ();
		demo.coverSceneName = "cover";
		demo.gameScenName = "game";

		HeyzapAdsTestDemo adPanel = make ("AdPanel").AddComponent<HeyzapAdsTestDemo> ();
		GameObject console = make ("Console");
		Text consoleText = console.AddComponent<Text> ();
		consoleText.fontSize = 15;
		consoleText.rectTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, 600);
		adPanel.console = console.AddComponent<ScrollableText> ();
		adPanel.console.textCompoment = consoleText;
		adPanel.console.widthCharLimit = 40;
		adPanel.console.scrollbar = make ("ConsoleScrollbar").AddComponent<Scrollbar> ();
		adPanel.rewardButton = make ("RewardButton");
		adPanel.rewardButton.AddComponent<Text> ().text = "Reward video ready";
		adPanel.autoRefetch = make ("AutoRefetchToggle").AddComponent<Toggle> ();
		adPanel.showHouseadWhileNoAds = make ("HouseAdFallbackToggle").AddComponent<Toggle> ();

		PurchaseRemoveAdButton removeAds = make ("RemoveAds").AddComponent<PurchaseRemoveAdButton> ();
		removeAds.purchaseId = "remove_ads";
		GameObject removeAdsTip = hidden ("RemoveAdsTip", "Ads removed. Thank you!");
		removeAds.removeAdItemTipAction.AddListener (() => removeAdsTip.SetActive (true));
		make ("Restore").AddComponent<RestorePurchaseButton> ().hideButtonOnAndroid = false;
		GameObject ratemeButton = make ("Rateme"), twitterButton = make ("Twitter");
		ratemeButton.AddComponent<RatemeButton> ();
		ratemeButton.AddComponent<ButtonSound> ().click = click;
		twitterButton.AddComponent<TwitterButton> ();
		twitterButton.AddComponent<ButtonSound> ().click = click;
		ZallalinAdMobBanner banner = make ("Banner").AddComponent<ZallalinAdMobBanner> ();
		banner.bannerPosition = ZallalinAdMobBanner.BannerPosition.bottom;
		banner.promotBannerOption = ZallalinAdMobBanner.PromotBannerOption.ForcePromotBanner;
		AddHouseAd (make ("HouseAd"));
		WatchUnityVideoAdItem watchVideo = make ("WatchVideo").AddComponent<WatchUnityVideoAdItem> ();
		watchVideo.testInfoText = make ("WatchVideoLog").AddComponent<Text> ();
		watchVideo.rewardVideoReadyInfo = make ("WatchVideoReady").AddComponent<Text> ();

		// Activation runs Awake and then OnEnable, object by object in list order. Start waits for
		// the next frame.
		scene.ForEach (item => item.SetActive (true));
	}

	static void AddHouseAd (GameObject item)
	{
		// The item is still inactive here, so houseadnew's Awake is deferred until the item is
		// activated.
		item.AddComponent<Image> ();
		houseadnew houseAd = item.AddComponent<houseadnew> ();
		houseAd.showCount = new int[0];
		// The frame object is made active and apart from the item, so its Image wakes at once and
		// look lists it on its own.
		GameObject frame = new GameObject (item.name + "Frame");
		houseAd.houseAdFrameGraphics.Add (frame.AddComponent<Image> ());
		// With the Image disabled, look reports the frame as "image: off".
		houseAd.houseAdFrameGraphics[0].enabled = false;
	}
}
