/*
 * Holds only the UI camera that CommonUIManager assigns to a button; the class has no behaviour of
 * its own.
 */
using UnityEngine;

//--------------------------------------------------------------------
//!	@brief UIボタンに付くスクリプト（CommonUIManagerがUIカメラを設定する。ここでは設定を受けるだけ）
//--------------------------------------------------------------------
public class SpriteScreenPosition : MonoBehaviour
{
	public	Camera		uiCamera;				//!< 表示しているUIカメラ（CommonUIManagerが設定）
}
