/*
 * Calls ShowGamePage on the RatemeHandler singleton when a pointer is released, then logs the
 * click with the loaded scene name.
 */
using UnityEngine;
using ZenmerexGames.Common;
using ZenmerexGames.Rateme;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RatemeButton : MonoBehaviour, IPointerUpHandler {

	#region IPointerUpHandler implementation

	public void OnPointerUp (PointerEventData eventData)
	{
		ShowGameRatePage ();
	}

	#endregion


	#region Rateme
	public static void ShowGameRatePage()
	{
		Singleton<RatemeHandler>.GetInstance().ShowGamePage();

		AnalyticsEvent.LogEvent("Click Rateme Button", Application.loadedLevelName, string.Empty, 0);
	}

	#endregion


}
