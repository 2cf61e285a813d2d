/*
 * Shows toastMsg as a long Android toast and does nothing on other platforms. ToastIt fetches the
 * current activity into currentActivity and posts ShowToast to run on the Android UI thread.
 * ShowToast then reads that field to get the application context.
 */
using UnityEngine;

public class Toast : MonoBehaviour
{
	[SerializeField] private string toastMsg;
	AndroidJavaObject currentActivity;

	public void ToastIt()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			ShowToastOnUiThread();
		}
	}

	void ShowToastOnUiThread()
	{
		AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

		currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(ShowToast));
	}

	void ShowToast()
	{
		AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
		AndroidJavaClass Toast = new AndroidJavaClass("android.widget.Toast");
		AndroidJavaObject javaString;
		AndroidJavaObject toast;

		javaString = new AndroidJavaObject("java.lang.String", toastMsg);
		toast = Toast.CallStatic<AndroidJavaObject>("makeText", context, javaString, Toast.GetStatic<int>("LENGTH_LONG"));
		toast.Call("show");
	}
}
