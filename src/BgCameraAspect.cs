/*
 * Switches the camera to orthographic size 5.9 when the screen is taller than 3:2, then removes
 * itself.
 */
using UnityEngine;

// アスペクト比が規定内の場合はカメラサイズを変更する
public class BgCameraAspect : MonoBehaviour {

	public GameObject bg;
	
	void Start () {
		
		Camera camera = gameObject.GetComponent<Camera>();
		
		// アスペクト比確認
		float targetAspect = 3.0f / 2.0f;  // --標準を指定、スケールしたいアスペクト比を入れる
		// Height over width, e.g. 2436/1125 ≈ 2.17, which exceeds 1.5 and triggers the resize.
		float aspect = (float)Screen.height / (float)Screen.width;
		
		if(targetAspect < aspect){ // --標準よりも縦長の場合
			camera.orthographic = true;
			camera.orthographicSize = 5.9f;  // --カメラサイズ変更
		}
		
		// Only this component is destroyed, so the check runs once per scene start.
		Destroy(this);  // --自分自身を削除
	}
	
	void Update () {
	}
}
