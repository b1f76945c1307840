using UnityEngine;

/// <summary>
/// Shows the interstitial house ad: a new house ad made from the scene's template, which loads from the house-ad
/// server and follows the house-ad switch.
/// </summary>
public class vg_interstitial : MonoBehaviour {

	public GameObject houseAdTemplate;

	public static void ShowInterstitialHouseAd()
	{
		GameObject houseAd = Instantiate (FindObjectOfType<vg_interstitial> ().houseAdTemplate);
		houseAd.SetActive (true);
	}
}
