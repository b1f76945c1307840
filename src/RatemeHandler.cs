using UnityEngine;
using ZenmerexGames.Common;

namespace ZenmerexGames.Rateme
{
	/// <summary>
	/// The game's store page and the rate-me prompt; a rate choice is remembered so the prompt is not offered again.
	/// </summary>
	public class RatemeHandler : Singleton<RatemeHandler> {

		public string gamePageUrl;
		public GameObject prompt;

		private System.Action onPromptClosed;

		public bool HasRated()
		{
			return PlayerPrefs.GetInt ("RatemeRated", 0) == 1;
		}

		public void ShowGamePage()
		{
			Application.OpenURL (gamePageUrl);
		}

		public void ShowNow(System.Action onClosed = null)
		{
			onPromptClosed = onClosed;
			prompt.SetActive (true);
		}

		// The prompt's rate button.
		public void Rate()
		{
			PlayerPrefs.SetInt ("RatemeRated", 1);
			ShowGamePage ();
			Close ();
		}

		// The prompt's close button, also the end of a rate choice.
		public void Close()
		{
			prompt.SetActive (false);
			System.Action closed = onPromptClosed;
			onPromptClosed = null;
			if (closed != null) {
				closed ();
			}
		}

		public void Reset()
		{
			PlayerPrefs.SetInt ("RatemeRated", 0);
		}
	}
}
