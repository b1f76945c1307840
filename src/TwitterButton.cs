/*
 * Opens a fixed web page in the browser when a pointer is released and logs the click with the
 * loaded scene name.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TwitterButton : MonoBehaviour, IPointerUpHandler {

	#region IPointerUpHandler implementation
	
	public void OnPointerUp (PointerEventData eventData)
	{
		OpenTwitter ();
	}
	

	public static void OpenTwitter () {
		Application.OpenURL ("https://twitter.com/examplestudio");
		AnalyticsEvent.LogEvent("Click Twitter Button",Application.loadedLevelName,string.Empty,0);
	}
	#endregion
	
}
