/*
 * Wraps the AmoAdManager on the same GameObject, initialising it in Start and at once showing the
 * header and footer ads. The public show and hide methods for the top, bottom and interstitial ads
 * each forward one call to it. Each of them returns silently while amoAdManager is still null,
 * that is, before Start has run.
 */
using UnityEngine;
using NendUnityPlugin.AD;

/// <summary>
/// RequireComponent guarantees that GetComponent in Start finds an AmoAdManager, so the field is
/// not left null once Start has run.
/// </summary>
[RequireComponent (typeof (AmoAdManager))]
public class AdManager : MonoBehaviour
{
	#region [Field]
	private const string PREFAB_NAME = "Ad_Android";
	#endregion

	#region [Field]
	/// <summary>
	/// NAD.
	/// </summary>
	private NendAdIcon nendAdIcon;
	/// <summary>
	/// NAD.
	/// </summary>
	private NendAdBanner nendAdBanner;
	
	/// <summary>
	/// NAD.
	/// </summary>
	private NendAdInterstitialCustom nendAdInterstitial;
	
	private ADModuleForIMobile imobileAdBannerTop;
	
	private ADModuleForIMobile imobileAdBannerBottom;
	
	private ADModuleForIMobile imobileAdInterstitial;
	
	private AmoAdManager amoAdManager;
	#endregion
	
	private void Start ()
	{	
		#region [Method] アド関連の初期化
		this.amoAdManager = this.GetComponent<AmoAdManager>();

		// Init runs before the header and footer show calls below.
		this.amoAdManager.Init();

		this.ShowScreenTopAd();
		
		this.ShowScreenBottomAd();
		#endregion
	}

	#region [Method] ScreenTopAdを表示・非表示にする
	/// <summary>
	/// ScreenTopAdを表示する
	/// </summary>
	public void ShowScreenTopAd ()
	{
		// Calls made before Start has assigned the field are dropped, not queued, so nothing shows
		// them later.
		if(this.amoAdManager == null){
			return;
		}
		this.amoAdManager.ShowHeaderAd();
	}

	public void HideScreenTopAd (){
		if(this.amoAdManager == null){
			return;
		}
		this.amoAdManager.HideHeaderAd();
	}
	#endregion
	
	#region [Method] ScreenBottomAdを表示・非表示にする
	/// <summary>
	/// ScreenBottomAdを表示する
	/// </summary>
	public void ShowScreenBottomAd ()
	{
		if(this.amoAdManager == null){
			return;
		}
		
		this.amoAdManager.ShowFooterAd();
	}
	
	/// <summary>
	/// ScreenBottomAdを非表示にする
	/// </summary>
	public void HideScreenBottomAd ()
	{
		if(this.amoAdManager == null){
			return;
		}
		
		this.amoAdManager.HideFooterAd();
	}
	#endregion
	
		
	#region [Method(public)] インタースティシャル広告を表示する
	/// <summary>
	/// インタースティシャル広告を表示する
	/// </summary>
	public void ShowAdInterstitial ()
	{
		if(this.amoAdManager == null){
			return;
		}
		this.amoAdManager.ShowInterstitial();

	}

	/// <summary>
	/// Finish only hides the interstitial ad.
	/// </summary>
	public void Finish(){
		if(this.amoAdManager == null){
			return;
		}
		
		this.amoAdManager.HideInterstitial();
	}
	#endregion
}
