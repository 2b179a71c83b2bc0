using UnityEngine;

public class FixityAspect : MonoBehaviour {

	//調整タイプ
	private enum ASPECT_TYPE
	{
		TYPE_1,
		TYPE_2,
	}

	//調整タイプ
	[SerializeField]
	private ASPECT_TYPE type;



	/// <summary>
	/// Awake is called when the script instance is being loaded.
	/// </summary>
	void Awake()
	{
		//カメラを取得
		Camera cameraObj = gameObject.GetComponent<Camera>();

		//基準の比率(3:2)
		float baseAspect = 1.5f;

		//画面の比率を取得
		float nowAspect = (float)Screen.height / (float)Screen.width;

		//基準より縦長なら
		if( !(baseAspect > nowAspect) )
		{
			//タイプによって設定
			if(type == ASPECT_TYPE.TYPE_1)
			{
				Type1Setting(cameraObj, baseAspect, nowAspect);
			}
			else
			{
				Type2Setting(cameraObj, baseAspect, nowAspect);
			}
		}


		//スクリプトを削除
		Destroy(this);
	}



	/// <summary>
	/// 下側に寄せて表示範囲を設定
	/// </summary>
	private void Type1Setting(Camera _camera, float _base, float _now)
	{
		float rate = _base / _now;

		_camera.rect = new Rect(0.0f, 0.0f, 1.0f, rate);
	}



	/// <summary>
	/// 残りの上側に表示範囲を設定
	/// </summary>
	private void Type2Setting(Camera _camera, float _base, float _now)
	{
		float rate = _base / _now;

		//表示範囲がなければカメラを無効にする
		if(1.0f - rate <= 0.0f)
		{
			_camera.enabled = false;
			return;
		}

		_camera.rect = new Rect(0.0f, rate, 1.0f, 1.0f - rate);
	}
}
