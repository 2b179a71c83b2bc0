/*
 * Stand-in for the AMoAd ad SDK's Unity bridge (AMoAdUnityPlugin), called by AmoAdManager.
 * Here it shows no ad: each call is only logged ("AMoAd: Show <sid>").
 * The nested enums hold only the values that the game passes.
 */
using UnityEngine;

public static class AMoAdUnityPlugin
{
	public enum BannerSize
	{
		W320xH50,
	}

	public enum HorizontalAlign
	{
		CENTER,
	}

	public enum VerticalAlign
	{
		TOP,
		BOTTOM,
	}

	public enum AdjustMode
	{
		SMART,
	}

	public enum RotateTransition
	{
		NONE,
	}

	public enum ClickTransition
	{
		TRANSITION_INTERNAL_BROWSER,
	}

	public enum AndroidRotateTransition
	{
		NONE,
	}

	public enum AndroidClickTransition
	{
		TRANSITION_FEATURE_PHONE_BROWSER,
	}

	//--------------------------------------------------------------------
	//!	@brief バナー広告の登録 (ログのみ)
	//--------------------------------------------------------------------
	public static void Register(string _sid, BannerSize _bannerSize, HorizontalAlign _hAlign, VerticalAlign _vAlign, AdjustMode _adjustMode, RotateTransition _rotateTrans, ClickTransition _clickTrans, string _imageName, int _x, int _y, AndroidRotateTransition _androidRotateTrans, AndroidClickTransition _androidClickTrans)
	{
		Debug.Log("AMoAd: Register " + _sid + " " + _bannerSize + " " + _hAlign + " " + _vAlign);
	}

	//--------------------------------------------------------------------
	//!	@brief バナー広告の表示 (ログのみ)
	//--------------------------------------------------------------------
	public static void Show(string _sid)
	{
		Debug.Log("AMoAd: Show " + _sid);
	}

	//--------------------------------------------------------------------
	//!	@brief バナー広告の非表示 (ログのみ)
	//--------------------------------------------------------------------
	public static void Hide(string _sid)
	{
		Debug.Log("AMoAd: Hide " + _sid);
	}

	//--------------------------------------------------------------------
	//!	@brief インターステシャル広告の登録 (ログのみ)
	//--------------------------------------------------------------------
	public static void RegisterInterstitialAd(string _sid)
	{
		Debug.Log("AMoAd: RegisterInterstitialAd " + _sid);
	}

	//--------------------------------------------------------------------
	//!	@brief インターステシャル広告のパネル画像の設定 (ログのみ)
	//--------------------------------------------------------------------
	public static void SetInterstitialPanel(string _sid, string _imageName)
	{
		Debug.Log("AMoAd: SetInterstitialPanel " + _sid + " " + _imageName);
	}

	//--------------------------------------------------------------------
	//!	@brief インターステシャル広告の表示 (ログのみ)
	//--------------------------------------------------------------------
	public static void ShowInterstitialAd(string _sid)
	{
		Debug.Log("AMoAd: ShowInterstitialAd " + _sid);
	}

	//--------------------------------------------------------------------
	//!	@brief インターステシャル広告を閉じる (ログのみ)
	//--------------------------------------------------------------------
	public static void CloseInterstitialAd(string _sid)
	{
		Debug.Log("AMoAd: CloseInterstitialAd " + _sid);
	}
}
