using UnityEngine;

//--------------------------------------------------------------------
//!	@brief UIカメラから見た画面上の位置にオブジェクトを留める
//--------------------------------------------------------------------
public class SpriteScreenPosition : MonoBehaviour
{
	public	Camera		uiCamera;				//!< 表示しているUIカメラ（CommonUIManagerが設定）

	Vector2		screenRate;						//!< 画面に対する位置の割合
	bool		isSetScreenRate = false;		//!< 画面上の位置を取得したかどうか

	//--------------------------------------------------------------------
	//!	@brief 更新処理
	//!	@return		-
	//--------------------------------------------------------------------
	private void Update()
	{
		if(uiCamera == null)
		{
			return;
		}

		// 最初に置かれていた画面上の位置を割合で覚える
		if(!isSetScreenRate)
		{
			Vector3 screenPos = uiCamera.WorldToScreenPoint(transform.position);
			screenRate = new Vector2(screenPos.x / Screen.width, screenPos.y / Screen.height);
			isSetScreenRate = true;
			return;
		}

		// 画面上の同じ位置に置き直す
		Vector3 worldPos = uiCamera.ScreenToWorldPoint(new Vector3(Screen.width * screenRate.x, Screen.height * screenRate.y, 0f));
		transform.position = new Vector3(worldPos.x, worldPos.y, transform.position.z);
	}
}
