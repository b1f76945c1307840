using UnityEngine;
using ZenmerexGames.Common;

namespace ZenmerexGames.Rateme
{
	/// <summary>
	/// Offers the rate-me prompt when one of the rate-me levels is completed and the player has not rated yet.
	/// </summary>
	public class RatemeLevelHandler : Singleton<RatemeLevelHandler> {

		public string[] ratemeLevels = new string[0];

		/// <summary>
		/// onDone runs once the prompt is closed, or at once when no prompt is offered.
		/// </summary>
		public void CompleteLevel(string levelName, System.Action onDone)
		{
			if (System.Array.IndexOf (ratemeLevels, levelName) >= 0 && !RatemeHandler.GetInstance ().HasRated ()) {
				RatemeHandler.GetInstance ().ShowNow (onDone);
			} else {
				onDone ();
			}
		}
	}
}
