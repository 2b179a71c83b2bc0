/*
 * Reads the current Android activity's display density through JNI: it fills an empty
 * DisplayMetrics through getWindowManager().getDefaultDisplay().getMetrics and returns its density
 * field, as listed above.
 */
using UnityEngine;

public static class AndroidUtil {
	// 0.75      屏幕解析率(120dpi)
	// 1         屏幕解析率(160dpi)
	// 1.5       屏幕解析率(240dpi)
	// 2         屏幕解析率(320dpi)
	public static float GetScreenDensity()
	{
		using AndroidJavaObject dm = new AndroidJavaObject ("android.util.DisplayMetrics");
		
		using AndroidJavaClass up = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		using AndroidJavaObject ca = up.GetStatic<AndroidJavaObject> ("currentActivity");

		using AndroidJavaObject windowManager = ca.Call<AndroidJavaObject> ("getWindowManager");
		using AndroidJavaObject defaultDisplay = windowManager.Call<AndroidJavaObject> ("getDefaultDisplay");
		// getMetrics writes into dm, so density can be read only after this call; each using
		// declaration releases its Java reference when the method returns.
		defaultDisplay.Call ("getMetrics",dm);

		return dm.Get<float> ("density");
	}
}
