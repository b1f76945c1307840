using UnityEngine;

/// <summary>
/// The game's time scale; 0 freezes the game.
/// </summary>
public static class TimeManager {

	public static float scale
	{
		get {
			return Time.timeScale;
		}
		set {
			Time.timeScale = value;
		}
	}
}
