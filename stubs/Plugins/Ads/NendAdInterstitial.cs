/*
 * Stand-in for the nend ad SDK's interstitial component (NendUnityPlugin.AD.NendAdInterstitial),
 * called by NendAdInterstitialCustom. Here it shows no ad: each call is only logged.
 */
using UnityEngine;

namespace NendUnityPlugin.AD
{
	public class NendAdInterstitial : MonoBehaviour
	{
		//--------------------------------------------------------------------
		//!	@brief 広告の読み込み (ログのみ)
		//--------------------------------------------------------------------
		public void Load(string _apiKey, string _spotId)
		{
			Debug.Log("Nend: Load interstitial spot " + _spotId);
		}

		//--------------------------------------------------------------------
		//!	@brief 広告の表示 (ログのみ)
		//--------------------------------------------------------------------
		public void Show()
		{
			Debug.Log("Nend: Show interstitial");
		}

		//--------------------------------------------------------------------
		//!	@brief 終了時の広告 (ログのみ)
		//--------------------------------------------------------------------
		public void Finish()
		{
			Debug.Log("Nend: Finish interstitial");
		}
	}
}
