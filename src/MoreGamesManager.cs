using UnityEngine;
using UnityEngine.Events;
using ZenmerexGames.Common;

namespace ZenmerexGames.MoreGames
{
	/// <summary>
	/// The more-games panel and the publisher's page; listeners hear when the panel opens and closes.
	/// </summary>
	public class MoreGamesManager : Singleton<MoreGamesManager> {

		public GameObject panel;
		public string publisherUrl;

		public UnityEvent ShowEventHandler = new UnityEvent ();
		public UnityEvent CloseEventHandler = new UnityEvent ();

		public void Show()
		{
			panel.SetActive (true);
			ShowEventHandler.Invoke ();
		}

		// The panel's close button.
		public void Close()
		{
			panel.SetActive (false);
			CloseEventHandler.Invoke ();
		}

		public void GoToPublisherPage()
		{
			Application.OpenURL (publisherUrl);
		}
	}
}
