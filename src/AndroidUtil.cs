using UnityEngine;

public static class AndroidUtil {
	// 0.75      屏幕解析率(120dpi)
	// 1         屏幕解析率(160dpi)
	// 1.5       屏幕解析率(240dpi)
	// 2         屏幕解析率(320dpi)
	public static float GetScreenDensity()
	{
		AndroidJavaObject dm = new AndroidJavaObject ("android.util.DisplayMetrics");
		
		AndroidJavaClass up = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject ca = up.GetStatic<AndroidJavaObject> ("currentActivity");

		AndroidJavaObject windowManager = ca.Call<AndroidJavaObject> ("getWindowManager");
		AndroidJavaObject defaultDisplay = windowManager.Call<AndroidJavaObject> ("getDefaultDisplay");
		defaultDisplay.Call ("getMetrics",dm);

		return dm.Get<float> ("density");
	}
}
