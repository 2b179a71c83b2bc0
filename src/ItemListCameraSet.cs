using UnityEngine;

public class ItemListCameraSet : MonoBehaviour {



	/// <summary>
	/// Awake is called when the script instance is being loaded.
	/// </summary>
	void Awake ()
	{
		//カメラを取得
		Camera cameraObj = gameObject.GetComponent<Camera>();

		//画面の比率を取得
		float camera_aspect = (float)Screen.height / (float)Screen.width;

		//3:2より縦長なら
		if( camera_aspect > (3.0f/2.0f) )
		{
			//箱の中心座標を元に、カメラの矩形を設定
			cameraObj.rect = new Rect(0.0f, 0.29f, 1.0f, 0.30f);
		}


		//スクリプトを削除
		Destroy(this);
	}


	// Use this for initialization
	void Start ()
	{}


	// Update is called once per frame
	void Update () {
	
	}
}
