/*
 * Test item that shows each frame whether a reward video is ready and, when clicked, requests one
 * from ZallalinSDK, logging the click and the completion to an optional Text and the completion to
 * the console.
 */
using UnityEngine;
using UnityEngine.UI;

public class WatchUnityVideoAdItem : ZallalinComponent {

	public Text testInfoText;
	public Text rewardVideoReadyInfo;
	// Update is called once per frame
	void Update ()
	{
		if(rewardVideoReadyInfo != null)
		{
			rewardVideoReadyInfo.text =  "IsRewardAdReady : " + ZallalinSDK.Instance().IsRewardAdReady();
		}
	}


	public void OnClickWatchVideo()
	{
		string log = gameObject.name + "-> OnClickWatchVideo";
		if(testInfoText != null)
		{
			testInfoText.text += "\n" + log;
		}
		ZallalinSDK.Instance ().WatchRewardAd (this);
	}
	

	public override void OnRewardAdCompleted ()
	{
		string log = gameObject.name + "-> OnRewardAdCompleted";
		if(testInfoText != null)
		{
			testInfoText.text += "\n" + log;
		}	

		Debug.Log (log);
	}

}
