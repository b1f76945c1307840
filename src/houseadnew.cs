/*
 * Shows a downloaded image ad that opens a link when clicked. Awake hides the image, starts the
 * download, deactivates the object when house ads are off or promot is enabled, and may shrink it
 * to zero scale by chance or by a saved skip schedule. A click asks the stored click URL for the
 * final link before opening it.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using System.Collections.Generic;

public class houseadnew: ZallalinComponent 
{
	string bannerid="YOUR_BANNER_ID";
	string banneridIos="YOUR_BANNER_ID";
	private Texture2D bannerimg;
	private string bannerurl;

    public string analyticsKeyWord = string.Empty;
    public bool sendAnalyticsEvnet = true;

	/// <summary>
	/// Each entry is how many Awakes are hidden before one is shown; the last entry repeats.
	/// </summary>
	[UnityEngine.HeaderAttribute("按次数率出现:")]
	public int[] showCount;
	
	[UnityEngine.HeaderAttribute("按概率出现:")]
	public float showChangce=1f;

	[UnityEngine.HeaderAttribute("数据保存的key:")]
	public string saveKey="Ad";

	public List< MaskableGraphic> houseAdFrameGraphics=new List<MaskableGraphic>();
	
	public void ToggleFrame(bool flag){
		for(int i=0;i<houseAdFrameGraphics.Count;i++){
			houseAdFrameGraphics[i].enabled=flag;
		}
	}
	
	void Awake()
	{
		name = "housead";
		GetComponent<Image> ().sprite = null;
		GetComponent<Image> ().enabled = false;
		GetComponent<Image> ().color = new Color (1, 1, 1, 0);
		ToggleFrame(false);
		// The load starts before the switch check; deactivating the object below stops it, but
		// scaling to zero does not.
		StartCoroutine(loadbanner());
		if (!ZallalinSDK.Instance ().isHouseadOpen || PromotSystem.PromotSystemManagers.Instance ().enablePromot) {
			gameObject.SetActive(false);
		}
		// Float Random.Range can return 1, so showChangce 1 never hides; with 0.3, a roll of 0.5
		// hides this appearance.
		if(UnityEngine.Random.Range(0f,1f)>showChangce){
			transform.localScale=Vector3.zero;
			return;
		}
		if(showCount.Length>0){
			int skipCount=PlayerPrefs.GetInt(bannerid+saveKey+"Timse",0);
			int stepIndex=PlayerPrefs.GetInt(bannerid+saveKey+"Index",0);
			// With showCount {2, 5}: two Awakes are hidden while the saved skip count rises to 2,
			// the third resets it, moves to index 1 and shows; after that five are hidden before
			// each showing.
			if(skipCount>=showCount[stepIndex]){
				PlayerPrefs.SetInt(bannerid+saveKey+"Timse",0);
				if(showCount.Length>stepIndex+1){
					PlayerPrefs.SetInt(bannerid+saveKey+"Index",stepIndex+1);
				}
			}else{
				skipCount++;
				PlayerPrefs.SetInt(bannerid+saveKey+"Timse",skipCount);
				transform.localScale=Vector3.zero;
				return;
			}
		}
	}

    public void OnClick()
	{
		if(GetComponent<Image>().sprite !=null){
            AnalyticsEvent.CheckLogEvent(sendAnalyticsEvnet,
            () => {
                AnalyticsEvent.LogItemClickEvent("HouseAdBanner", analyticsKeyWord);
            });

			StartCoroutine(makeclick());
		}
	}
	
	IEnumerator loadbanner(){
		string serviceUrl = "mads.example";
		Debug.Log(" loadhttp://" + serviceUrl + "/md.request.php?s="+bannerid+"&o=823152daa9ed71f2&rt=android_app&u=Mozilla&o2=null&t=0&connection_type=null&listads=&c.mraid=1&sdk=banner&u_wv=MozillaAndroid");
		WWW www = new WWW("http://"+serviceUrl+"/md.request.php?s="+bannerid+"&o=823152daa9ed71f2&rt=android_app&u=Mozilla&o2=null&t=0&connection_type=null&listads=&c.mraid=1&sdk=banner&u_wv=MozillaAndroid");
		yield return  www;
		string[] arr = www.text.Split(new string[1]{"-vg-"},StringSplitOptions.None);
		// The response must split into at least three parts, the second and third being http or
		// https URLs: the click URL and the image URL.
		if (arr.Length < 3 || !IsWebUrl(arr[1]) || !IsWebUrl(arr[2]))
		{
			GetComponent<Image>().sprite = null;

			Debug.LogError("house ad Error: unexpected response");

			ToggleFrame(false);
			yield break;
		}
		bannerurl = arr[1];
		www = new WWW(arr[2]);
		bannerimg = new Texture2D(300, 250, TextureFormat.RGB24, false);
		yield return www;
		if (String.IsNullOrEmpty(www.error))
		{
			www.LoadImageIntoTexture(bannerimg);
			// White replaces the transparent color set in Awake, making the ad visible.
			GetComponent<Image>().color = Color.white;

			// The sprite takes a fixed 300 by 250 area from the bottom-left of the downloaded
			// texture.
			Sprite adsprite = Sprite.Create(www.texture, new Rect(0,0,300,250), new Vector2(0.5f, 0.5f));

			GetComponent<Image>().sprite =  adsprite;
			GetComponent<Image>().enabled = true;
			ToggleFrame(true);
            AnalyticsEvent.CheckLogEvent(sendAnalyticsEvnet,
            () => {
                AnalyticsEvent.LogItemShowEvent("HouseAdBanner", analyticsKeyWord);
            });
		}
		else
		{
			GetComponent<Image>().sprite = null;

			Debug.LogError("house ad Error:" + www.error);
		
			ToggleFrame(false);
		}
	}
	

	IEnumerator makeclick(){
		// The reply to this request must itself be an http or https URL before it is opened.
		WWW www = new WWW(bannerurl+"&givelink=1");
		yield return www;
		if (IsWebUrl(www.text))
		{
			Application.OpenURL(www.text);
		}
		else
		{
			Debug.LogError("house ad Error: unexpected link");
		}
	}

	private static bool IsWebUrl(string url)
	{
		Uri uri;
		// Relative and non-web URIs fail, and so does an empty or null string.
		return Uri.TryCreate(url, UriKind.Absolute, out uri)
			&& (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
	}

	public override void FreashData ()
	{
		// Shown under the same switches as in Awake. Deactivation stopped the load, so turning the
		// object back on starts it again. SetActive(false) leaves the frame graphics enabled, so they
		// are switched off explicitly.
		bool show = ZallalinSDK.Instance ().isHouseadOpen && !PromotSystem.PromotSystemManagers.Instance ().enablePromot;
		// activeSelf is read before SetActive changes it, so the reload happens only on a switch
		// from off to on.
		bool reload = show && !gameObject.activeSelf;
		gameObject.SetActive (show);
		if (reload) {
			StartCoroutine(loadbanner());
		}

		if (!show) {
			ToggleFrame(false);			
		}
	}
}
