using UnityEngine;

/// <summary>
/// Marks an object that must not stand over an interstitial ad.
/// </summary>
public class InterstitialAdConflictObjects : MonoBehaviour {

	public static void HideAllConflictObjects()
	{
		foreach (InterstitialAdConflictObjects conflictObject in FindObjectsOfType<InterstitialAdConflictObjects> ()) {
			conflictObject.gameObject.SetActive (false);
		}
	}
}
