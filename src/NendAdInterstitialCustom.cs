/*
 * Forwards Load, Show and Finish to a NendAdInterstitial component on the same object. Load passes
 * the serialized Android key and the spot id as a string. Each call does nothing if that component
 * is missing.
 */
using UnityEngine;
using NendUnityPlugin.AD;

public class NendAdInterstitialCustom : MonoBehaviour {

	[SerializeField] string Android_Api_Key = string.Empty;
	[SerializeField] int Android_Spot_Id;

	private NendAdInterstitial nendAdInterstitial;

	void Awake()
	{
		this.nendAdInterstitial = GetComponent<NendAdInterstitial>();
	}
	
	void Start () {
	}
	
	void Update () {
	}

	public void Load()
	{
		if (this.nendAdInterstitial == null)
		{
			return ;
		}

		this.nendAdInterstitial.Load(this.Android_Api_Key, this.Android_Spot_Id.ToString());
	}

	public void Show()
	{
		if (this.nendAdInterstitial == null)
		{
			return ;
		}

		this.nendAdInterstitial.Show();
	}

	public void Finish()
	{
		if (this.nendAdInterstitial == null)
		{
			return ;
		}

		this.nendAdInterstitial.Finish();
	}
}
