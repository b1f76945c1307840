/*
 * Runs a demo scene that tries interstitial ads, a rate-me prompt, a more-games page, analytics
 * events, a time-scale switch and scene changes, plus a dot that follows mouse clicks. The static
 * count carries from one loaded scene to the next, is editable through an input field and is
 * bumped by TestAnalytics; it is logged at every scene start and decides which ad network ShowAd
 * requests.
 */
using UnityEngine;
using ZenmerexGames.Rateme;
using ZenmerexGames.MoreGames;
using UnityEngine.UI;

public class ZallalinDemoScene : MonoBehaviour 
{
	public RectTransform dot;
	public Vector3 targetPosition;
	public InputField levelInputField;
	public Text timeScaleText;
	public InputField levelIndexInputField;

	public float speed = 30;
	
	public string coverSceneName = string.Empty;
	public string gameScenName = string.Empty;


	//********* ADS Demo Field **********
	public static int count = 0;

	void Start () 
	{
		Debug.Log (typeof(ZallalinDemoScene).ToString () + " -> Start ");
		if(dot != null)
		{
			targetPosition = dot.transform.position;
		}

		// Contains with an empty string is true, so with gameScenName left empty every scene shows
		// an interstitial on start.
		if(Application.loadedLevelName.Contains(gameScenName))
		{
			ShowAd();
		}

		AnalyticsEvent.LogEvent("Change Scene",Application.loadedLevelName," Count:",count);

		if (levelIndexInputField != null) {
			levelIndexInputField.text = "" + count;
		}
	}

	public void LevelIndexChange(){
		if (levelIndexInputField != null) {
			// A non-numeric entry sets count to 0, since TryParse writes 0 to its out argument on
			// failure.
			int.TryParse (levelIndexInputField.text, out count);
		}
	}

	public void ShowAd()
	{
		// Only a count of exactly 1 picks Unity Ads; 0, 2 or any other value picks Heyzap.
		ZallalinSDK.InterstitialAdsType type = (count == 1) ? ZallalinSDK.InterstitialAdsType.InterstitialUnityAds : ZallalinSDK.InterstitialAdsType.InterstitialHeyzapAds;
		ZallalinSDK.Instance().ShowInterstitialAds (type);

	}
	//********* ADS Demo Field End **********

	void Update () 
	{
		if (dot != null) {
			if (Input.GetMouseButtonDown (0)) {
				targetPosition = Input.mousePosition;
			}
			// Moves at speed units per second regardless of frame rate and stops exactly on the
			// last clicked position.
			dot.transform.position = Vector3.MoveTowards (dot.transform.position, targetPosition, speed * Time.deltaTime);
		}

		if (timeScaleText != null) {
			timeScaleText.text = "" + TimeManager.scale;
		}

		if (Input.GetKeyUp (KeyCode.Escape)) {
			QuitGame ();
		}
	}


	public void change_priority(int num)
	{
		ZallalinSDK.Instance().change_priority(num);
	}


	public void LoadCoverScene()
	{
		Application.LoadLevel(coverSceneName);
	}
	
	public void LoadGameScene()
	{
		Application.LoadLevel(gameScenName);
	}

	public void LoadLevel(string sceneName){
		Application.LoadLevel(sceneName);
	}

	public void Reload(){
		Application.LoadLevel(Application.loadedLevelName);
	}

	//****************** Rateme ******************
	public void TriggerComplete()
	{
		// ShowWinmenuButton is handed over as the callback, and it opens the more-games page when
		// run.
		RatemeLevelHandler.GetInstance().CompleteLevel(levelInputField.text,ShowWinmenuButton );
	}
	
	public void ShowWinmenuButton()
	{
		Debug.Log( "Show Winmenu Buttons" );
		ShowMoreGames();
	}
	//****************** Rateme ******************



	public void ShowRateme()
	{
		RatemeHandler.GetInstance().ShowNow();
	}
	
	public void ResetShowRateme()
	{
		RatemeHandler.GetInstance().Reset();
	}


	public void ShowMoreGames ()
	{
		MoreGamesManager.GetInstance().Show();
	}

	public void ShowPublishPage(){
		MoreGamesManager.GetInstance ().GoToPublisherPage ();
	}

	public void SetTimeScaleFreeze(){
		TimeManager.scale = 0;
	}

	public void SetTimeScaleNormal(){
		TimeManager.scale = 1;
	}

	public void QuitGame()
	{
		Application.Quit();	
	}
	
	//****************** Test Analytics ******************
	public void TestAnalytics(){
		TestAnalytics (levelInputField.text);
	}

	public void TestAnalytics(string eventString)
	{
		// Incrementing first means the logged count is the new value, e.g. 3 after two earlier
		// calls from 0.
		count ++;

		AnalyticsEvent.LogEvent(eventString,Application.loadedLevelName," Count:",count);
	}
	//****************** Test Analytics ******************


	[ContextMenu("DeleteAllPlayerPrefs")]
	public void DeleteAllPlayerPrefs()
	{
		// Clears every stored PlayerPrefs key; also runnable from the component's context menu in
		// the editor.
		PlayerPrefs.DeleteAll();
	}

}
