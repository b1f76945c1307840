/*
 * Tests the non-ad parts of the demo and the console host: rate-me and more-games flow, social and
 * sound buttons, the scrolling console, the ad panel's controls, the demo scene's inputs, and
 * Program.Main reading commands from standard input. Level loads take effect only after the next
 * Engine.Frame, so each load is followed by a frame before the level name is checked. URLs are
 * read from the end of Engine.openedURLs.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using ZenmerexGames.MoreGames;
using ZenmerexGames.Rateme;

public class SceneTests
{
	[Fact]
	public void RatemeOpensTheStorePageAndARatemeLevelPromptsUntilRatedThenShowsMoreGames ()
	{
		Play.Start ();
		Play.Get<RatemeButton> ("Rateme").OnPointerUp (new PointerEventData ());
		Assert.Equal ("https://store.example/apps/zallalin-demo", Engine.openedURLs.Last ());
		Assert.Equal (1, Play.Count ("Analytics Event : Click Rateme Button --> action : cover"));
		ZallalinDemoScene demo = Play.Get<ZallalinDemoScene> ("Demo");
		GameObject prompt = RatemeHandler.GetInstance ().prompt, moreGames = MoreGamesManager.GetInstance ().panel;
		// Completing level 3 shows the rate prompt and not more games.
		demo.levelInputField.text = "3";
		demo.TriggerComplete ();
		Assert.True (prompt.activeSelf && !moreGames.activeSelf);
		// Rating hides the prompt, shows more games and opens a second URL; later completions go
		// straight to more games.
		RatemeHandler.GetInstance ().Rate ();
		Assert.True (!prompt.activeSelf && moreGames.activeSelf);
		Assert.Equal (2, Engine.openedURLs.Count);
		MoreGamesManager.GetInstance ().Close ();
		demo.TriggerComplete ();
		Assert.True (!prompt.activeSelf && moreGames.activeSelf);
		MoreGamesManager.GetInstance ().Close ();
		// After ResetShowRateme, completing level 4 still shows more games, while ShowRateme opens
		// the prompt directly.
		demo.ResetShowRateme ();
		demo.levelInputField.text = "4";
		demo.TriggerComplete ();
		Assert.True (!prompt.activeSelf && moreGames.activeSelf);
		demo.ShowRateme ();
		Assert.True (prompt.activeSelf);
	}

	[Fact]
	public void MoreGamesHidesTheBannerWhileOpenAndThePublisherPageOpens ()
	{
		Play.Start ();
		ZallalinDemoScene demo = Play.Get<ZallalinDemoScene> ("Demo");
		demo.ShowMoreGames ();
		Assert.True (MoreGamesManager.GetInstance ().panel.activeSelf);
		// While the more-games panel is open the banner is not wanted; closing it wants the banner
		// again.
		Assert.False (HeyzapAdsManager.IsWantShowShowBanner ());
		MoreGamesManager.GetInstance ().Close ();
		Assert.True (HeyzapAdsManager.IsWantShowShowBanner ());
		demo.ShowPublishPage ();
		Assert.Equal ("https://store.example/publisher/zallalin", Engine.openedURLs.Last ());
	}

	[Fact]
	public void TwitterButtonOpensTheStudioPageAndLogsTheClick ()
	{
		Play.Start ();
		Play.Get<TwitterButton> ("Twitter").OnPointerUp (new PointerEventData ());
		Assert.Equal ("https://twitter.com/examplestudio", Engine.openedURLs.Last ());
		Assert.Equal (1, Play.Count ("Analytics Event : Click Twitter Button --> action : cover"));
	}

	[Fact]
	public void ButtonSoundFollowsTheSavedSoundSettingAndPlaysOnPointerDown ()
	{
		Play.Reset ();
		// SoundOn is saved as 0 before the scene loads, so the click sound plays muted and not
		// looping.
		PlayerPrefs.SetInt ("SoundOn", 0);
		Play.Load ();
		Play.Get<ButtonSound> ("Twitter").OnPointerDown (new PointerEventData ());
		AudioSource source = Play.Get<AudioSource> ("Twitter");
		Assert.True (source.isPlaying && source.mute && !source.loop);
		Assert.Equal ("click", source.clip.name);
	}

	[Fact]
	public void ConsoleWritesClicksWhiteAndSdkEventsCyanAfterTheLineCount ()
	{
		Play.Start ();
		HeyzapAdsTestDemo panel = Play.Get<HeyzapAdsTestDemo> ("AdPanel");
		panel.ShowMediationTestSuite ();
		panel.ShowAds ();
		string[] lines = panel.console.textCompoment.text.Split ('\n');
		// lines[1] is used because the text begins with a line break; clicks are white with a
		// counter from 0, and SDK events are cyan.
		Assert.StartsWith ("<color=#FFFFFFFF>0--> ShowMediationTestSuite : ", lines[1]);
		Assert.StartsWith ("<color=#00FFFFFF>", lines.First (l => l.Contains ("--> INTERSTITIAL: show")));
		panel.console.ClearMessage ();
		Assert.Empty (panel.console.messages);
		Assert.Equal (string.Empty, panel.console.textCompoment.text);
	}

	[Fact]
	public void ConsoleWrapsEachLineToItsWidthColoursEachPieceAndGrowsItsRect ()
	{
		Play.Start ();
		ScrollableText console = Play.Get<ScrollableText> ("Console");
		// a is 40 characters, so 85 letters wrap into 40, then 4 spaces + 40, then 4 spaces + 5;
		// the trailing space and \r are dropped, and each piece is wrapped in #C800FF00 from R
		// 200, G 0, B 255, A 0.
		string a = new string ('a', 40);
		console.Append (a + a + "aaaaa \r\nb", new Color (200 / 255f, 0, 1, 0));
		Assert.Equal (new[] { a, "    " + a, "    aaaaa", "b" }.Select (l => "<color=#C800FF00>" + l + "</color>"), console.nowMessage);
		// Four lines leave the rect at 150; eight more make twelve lines, 12 × 15 = 180.
		Assert.Equal (150, console.textCompoment.rectTransform.rect.height);
		console.Append (string.Join ("\n", Enumerable.Repeat ("line", 8)));
		Assert.Equal (12 * 15, console.textCompoment.rectTransform.rect.height);
		// At width 10, Append must return within 5 s and keeps the 40 letters as one white line;
		// nowMessage holds only the latest append.
		console.textCompoment.rectTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, 10);
		Engine.Frame ();
		Assert.True (System.Threading.Tasks.Task.Run (() => console.Append (a)).Wait (5000));
		Assert.Equal ("<color=#FFFFFFFF>" + a + "</color>", console.nowMessage.Single ());
	}

	[Fact]
	public void AdPanelTogglesMirrorAndSetTheSdkPrintsEveryAdKindAndLoadsReloadsAndQuits ()
	{
		Play.Start ();
		HeyzapAdsTestDemo panel = Play.Get<HeyzapAdsTestDemo> ("AdPanel");
		// The toggles start as auto refetch on and fallback off, and changing them writes straight
		// to the manager and the SDK.
		Assert.True (panel.autoRefetch.isOn);
		Assert.False (panel.showHouseadWhileNoAds.isOn);
		panel.ToggleAutoFetch (false);
		panel.ToggleShowHouseAdsWhileNoInterstitialAd (true);
		Assert.False (HeyzapAdsManager.Instance ().autoRefetchWhileFetchFail);
		Assert.True (ZallalinSDK.Instance ().showHouseAdWhileNoInterstitialAds);
		panel.ShowMediationTestSuite ();
		Assert.Equal (1, Play.Count ("Heyzap stand-in: mediation test suite shown"));
		panel.ShowAds ();
		panel.ShowRewardVideo ();
		panel.DestoryBanner ();
		panel.ShowBannerAd ();
		foreach (string kind in new[] { "--> INTERSTITIAL: show", "--> INCENTIVIZED: show", "--> BANNER: banner-loaded", "--> ShowRewardVideo Finish" })
		{
			Assert.Contains (kind, panel.console.textCompoment.text);
		}
		// Loading a level destroys the panel after a frame; Reload does the same for the new
		// panel, and Quit sets quitRequested.
		panel.LoadLevel ("game");
		Engine.Frame ();
		Assert.Equal ("game", Application.loadedLevelName);
		Assert.True (panel == null);
		panel = Play.Get<HeyzapAdsTestDemo> ("AdPanel");
		panel.Reload ();
		Engine.Frame ();
		Assert.True (panel == null);
		Play.Get<HeyzapAdsTestDemo> ("AdPanel").Quit ();
		Assert.True (Engine.quitRequested);
	}

	[Fact]
	public void DemoSceneMovesTheDotShowsTheTimeScaleReadsTheLevelIndexLoadsScenesAndQuitsOnEscape ()
	{
		Play.Start ();
		ZallalinDemoScene demo = Play.Get<ZallalinDemoScene> ("Demo");
		// After a tap at x 100 the dot is at 0.6 after one frame and reaches 100 after 4 s.
		Engine.Tap (100, 0);
		Engine.Frame ();
		Assert.Equal (0.6f, demo.dot.position.x, 3);
		Engine.RunFrames (4);
		Assert.Equal (100, demo.dot.position.x);
		demo.SetTimeScaleFreeze ();
		Engine.Frame ();
		Assert.Equal ("0", demo.timeScaleText.text);
		demo.SetTimeScaleNormal ();
		demo.levelIndexInputField.text = "7";
		demo.LevelIndexChange ();
		Assert.Equal (7, ZallalinDemoScene.count);
		// Text that is not a number sets count to 0.
		demo.levelIndexInputField.text = "seven";
		demo.LevelIndexChange ();
		Assert.Equal (0, ZallalinDemoScene.count);
		demo.levelInputField.text = "Test";
		demo.TestAnalytics ();
		Assert.Equal (1, Play.Count ("Analytics Event : Test --> action : cover --> label :  Count: --> value : 1"));
		demo.change_priority (2);
		PlayerPrefs.SetInt ("SoundOn", 0);
		// After deleting all prefs, SoundOn reads as its default 1.
		demo.DeleteAllPlayerPrefs ();
		Assert.Equal (1, PlayerPrefs.GetInt ("SoundOn", 1));
		demo.LoadGameScene ();
		Engine.Frame ();
		Assert.Equal ("game", Application.loadedLevelName);
		Play.Get<ZallalinDemoScene> ("Demo").LoadCoverScene ();
		Engine.Frame ();
		Assert.Equal ("cover", Application.loadedLevelName);
		// Releasing Escape requests quit on the next frame.
		Engine.ReleaseKey (KeyCode.Escape);
		Engine.Frame ();
		Assert.True (Engine.quitRequested);
	}

	[Fact]
	public void HostRunsTypedCommandsUntilQuitAndShowsTheScene ()
	{
		Play.Reset ();
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter ();
		// Commands come from standard input; Demo QuitGame ends the loop, so the second look never
		// runs and only one "  Demo at" line appears.
		Console.SetIn (new StringReader ("AdPanel ShowAds\nWatchVideo OnClickWatchVideo\nlook\nDemo QuitGame\nlook\n"));
		Console.SetOut (output);
		try
		{
			Program.Main ();
		}
		finally
		{
			// Standard output is restored even if Main throws, so later tests do not write into
			// the captured writer.
			Console.SetOut (console);
		}
		Assert.Contains ("Heyzap stand-in: HZInterstitialAd shown and closed", output.ToString ());
		Assert.Contains ("  WatchVideoLog at (0.0, 0.0, 0.0) text:  | WatchVideo-> OnClickWatchVideo | WatchVideo-> OnRewardAdCompleted", output.ToString ());
		Assert.Single (output.ToString ().Split ('\n'), line => line.StartsWith ("  Demo at"));
	}
}
