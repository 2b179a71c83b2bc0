/*
 * On wake, makes the attached camera orthographic with size 5.9 on screens taller than 3:2, then
 * removes this component.
 */
using UnityEngine;

public class UICameraSetSize : MonoBehaviour 
{
	private void Awake() {
		// UICameraの画角調整
		Camera Cam = GetComponent<Camera>();

		float targetAspect = 1.5f;
		float aspect = (float)UnityEngine.Screen.height / (float)UnityEngine.Screen.width;
		
		// Aspect is height over width, so 1920x1080 gives about 1.78 and triggers the change,
		// while a 3:2 screen keeps its settings.
		if (targetAspect < aspect) {
			Cam.orthographic = true;
			Cam.orthographicSize = 5.90f;
		}
		
		// シーン上に必要なくなるので削除
		Destroy(this);
	}

	void Start () {
	
	}

	void Update () {
	
	}
}
