/*
 * Drives the AMoAd plugin: Init registers a top banner, a bottom banner and an interstitial with
 * its panel image, and the Show and Hide methods then toggle each unit by its ID. Init must run
 * before any Show or Hide call so that the IDs are registered. Only the Android IDs are ever
 * passed to the plugin; the iOS fields are declared but never read.
 */
using UnityEngine;

public class AmoAdManager : MonoBehaviour {

	//ヘッダー広告のID
	private static string m_header_iOS_Sid = "YOUR_HEADER_IOS_SID";
	/// <summary>
	/// Each ID keys its unit, so the string passed to Register must match the one later passed to
	/// Show and Hide.
	/// </summary>
	private static string m_header_Android_Sid = "YOUR_HEADER_ANDROID_SID";
	
	//フッター広告のID
	private static string m_footer_iOS_Sid = "YOUR_FOOTER_IOS_SID";
	private static string m_footer_Android_Sid = "YOUR_FOOTER_ANDROID_SID";	

	//インターステシャル
	private static string m_interstitial_iOS_Sid = "YOUR_INTERSTITIAL_IOS_SID";
	private static string m_interstitial_Android_Sid = "YOUR_INTERSTITIAL_ANDROID_SID";

	//インターステシャルのダイアログ画像
	private static string PANEL_IMAGE_NAME = "amoad_panel.png";			
	
	public void Init(){

		//ヘッダー広告
		InitHeader ();
		
		//フッター広告
		InitFooter ();

		InitInterstitial ();

	}
	
	//ヘッダー広告の初期化
	private void InitHeader(){
		// A 320x50 banner, centred horizontally and aligned to the top in SMART adjust mode, with
		// no rotation transition, opening clicks in the internal browser and showing
		// initialImage.gif first.
		AMoAdUnityPlugin.Register(m_header_Android_Sid, AMoAdUnityPlugin.BannerSize.W320xH50, AMoAdUnityPlugin.HorizontalAlign.CENTER, AMoAdUnityPlugin.VerticalAlign.TOP, AMoAdUnityPlugin.AdjustMode.SMART, AMoAdUnityPlugin.RotateTransition.NONE, AMoAdUnityPlugin.ClickTransition.TRANSITION_INTERNAL_BROWSER, "initialImage.gif", 0, 0, AMoAdUnityPlugin.AndroidRotateTransition.NONE, AMoAdUnityPlugin.AndroidClickTransition.TRANSITION_FEATURE_PHONE_BROWSER);
		Debug.Log ("InitHeader " + "Android");
	}
	
	//フッター広告の初期化
	private void InitFooter(){
		// The same settings as the header banner, except that it is aligned to the bottom.
		AMoAdUnityPlugin.Register(m_footer_Android_Sid, AMoAdUnityPlugin.BannerSize.W320xH50, AMoAdUnityPlugin.HorizontalAlign.CENTER, AMoAdUnityPlugin.VerticalAlign.BOTTOM, AMoAdUnityPlugin.AdjustMode.SMART, AMoAdUnityPlugin.RotateTransition.NONE, AMoAdUnityPlugin.ClickTransition.TRANSITION_INTERNAL_BROWSER, "initialImage.gif", 0, 0, AMoAdUnityPlugin.AndroidRotateTransition.NONE, AMoAdUnityPlugin.AndroidClickTransition.TRANSITION_FEATURE_PHONE_BROWSER);
		Debug.Log ("InitFooter " + "Android");
	}

	//インターステシャル
	private void InitInterstitial(){
		AMoAdUnityPlugin.RegisterInterstitialAd (m_interstitial_Android_Sid);
		// The panel image is set only after the interstitial is registered under the same ID.
		AMoAdUnityPlugin.SetInterstitialPanel (m_interstitial_Android_Sid, PANEL_IMAGE_NAME);
		Debug.Log ("Init Interstitial " + "Android");
	}

	//ヘッダー広告の表示
	public void ShowHeaderAd(){
		AMoAdUnityPlugin.Show(m_header_Android_Sid);
		Debug.Log ("Show HeaderAd "+"Android");
	}
	
	//ヘッダー広告の非表示
	public void HideHeaderAd(){
		AMoAdUnityPlugin.Hide(m_header_Android_Sid);
		Debug.Log ("Show HeaderAd "+"Android");
	}
	
	//フッター広告の表示
	public void ShowFooterAd(){
		AMoAdUnityPlugin.Show(m_footer_Android_Sid);
		Debug.Log ("Show Footer "+"Android");
	}
	
	
	//フッター広告の非表示
	public void HideFooterAd(){
		AMoAdUnityPlugin.Hide(m_footer_Android_Sid);
		Debug.Log ("Hide Footer "+"Android");
	}

	//インターステシャル
	public void ShowInterstitial(){
		// Shows the interstitial registered in InitInterstitial; HideInterstitial closes it
		// through the same ID.
		AMoAdUnityPlugin.ShowInterstitialAd (m_interstitial_Android_Sid);
		Debug.Log ("Show Interstitial "+"Android");
	}
	
	public void HideInterstitial(){
		AMoAdUnityPlugin.CloseInterstitialAd (m_interstitial_Android_Sid);
		Debug.Log ("Hide Interstitial "+"Android");
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
