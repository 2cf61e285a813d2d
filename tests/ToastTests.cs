/*
 * Checks that Toast calls into Android only when the platform is Android, using the call log
 * recorded by AndroidJavaObject. On the default platform nothing is recorded. On Android the log
 * holds the current activity lookup, the UI-thread dispatch, the context, a Java string, the
 * LENGTH_LONG lookup, makeText and show.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Traces.Tests
{
    public class ToastTests : EngineTest
    {
        [Fact]
        public void ToastShowsALongToastOnTheUiThreadOnlyOnAndroid()
        {
            var toast = Make<Toast>("toast", null, ("toastMsg", "Saved"));
            toast.ToastIt();
            Assert.Empty(AndroidJavaObject.Calls);

            Application.platform = RuntimePlatform.Android;
            // Setting LENGTH_LONG to 1 makes makeText's last argument 1, which ties the recorded
            // call to the constant that was looked up.
            AndroidJavaObject.Values["android.widget.Toast.LENGTH_LONG"] = 1;
            toast.ToastIt();
            const string activity = "com.unity3d.player.UnityPlayer.currentActivity";
            Assert.Equal(new[]
            {
                activity + "()", activity + ".runOnUiThread(UnityEngine.AndroidJavaRunnable)", activity + ".getApplicationContext()",
                "java.lang.String.new(Saved)", "android.widget.Toast.LENGTH_LONG()",
                "android.widget.Toast.makeText(" + activity + ".getApplicationContext, java.lang.String, 1)", "android.widget.Toast.makeText.show()",
            }, AndroidJavaObject.Calls.Select(c => $"{c.target}.{c.member}({string.Join(", ", c.args)})"));
        }
    }
}
