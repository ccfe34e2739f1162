using Belravio;
using UnityEngine;

public class NativeLoadingView : MonoBehaviour
{
    #if UNITY_IOS
    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void _showLoadingView();

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void _hideLoadingView();

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void _bringToFrontLoadingView();

    #elif UNITY_ANDROID

    private static int viewVisible = new AndroidJavaClass("android.view.View").GetStatic<int>("VISIBLE");
    private static int viewGone = new AndroidJavaClass("android.view.View").GetStatic<int>("GONE");
    private class AndroidOnTouchListener : AndroidJavaProxy 
    {
        public AndroidOnTouchListener() : base("android.view.View$OnTouchListener") {}
        bool onTouch(AndroidJavaObject v, AndroidJavaObject ev) { return true; }
    }

    static AndroidJavaObject jActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
    static AndroidJavaObject jFrameLayout;

    #endif

    public static void ShowLoadingView ()
    {
        #if UNITY_IOS
        _showLoadingView ();
        #elif UNITY_ANDROID
        if (jFrameLayout == null)
        {
            jActivity.Call ("runOnUiThread", new AndroidJavaRunnable(()=>{
                // A second show queued before this one ran finds the overlay made and only shows it.
                if (jFrameLayout != null)
                {
                    jFrameLayout.Call("setVisibility", viewVisible);
                    return;
                }
                float scale = Belravio.NativeUtilsPlugin.GetWidth() / 15f;
                jFrameLayout = new AndroidJavaObject ("android.widget.FrameLayout", jActivity);

                AndroidJavaObject loadingView = new AndroidJavaObject ("android.widget.TextView", jActivity);
                int color = new AndroidJavaClass ("android.graphics.Color").CallStatic<int> ("argb", 204, 0, 0, 0);
                loadingView.Call("setBackgroundColor", color);
                loadingView.Call ("setText", "Loading ..");

                loadingView.Call ("setTextSize", scale);
                loadingView.Call ("setTextColor", new AndroidJavaClass ("android.graphics.Color").GetStatic<int>("WHITE"));
                loadingView.Call ("setGravity", new AndroidJavaClass ("android.view.Gravity").GetStatic<int>("CENTER"));
                jFrameLayout.Call ("addView", loadingView);
                jFrameLayout.Call ("setOnTouchListener", new AndroidOnTouchListener());

                int match = new AndroidJavaClass("android.view.ViewGroup$LayoutParams").GetStatic<int>("MATCH_PARENT");
                AndroidJavaObject layout = new AndroidJavaObject ("android.widget.FrameLayout$LayoutParams", match, match);
                jActivity.Call("addContentView", jFrameLayout, layout);
            }));
        }
        else
        {
            jActivity.Call("runOnUiThread", new AndroidJavaRunnable(()=>{
                jFrameLayout.Call("setVisibility", viewVisible);
            }));
        }
        #endif
    }

    public static void HideLoadingView ()
    {
        #if UNITY_IOS
        _hideLoadingView ();
        #elif UNITY_ANDROID
        jActivity.Call ("runOnUiThread", new AndroidJavaRunnable(()=>{
            if (jFrameLayout != null)
            {
                jFrameLayout.Call("setVisibility", viewGone);
            }
        }));
        #endif
    }

    public static void BringToFrontLoadingView ()
    {
        #if UNITY_IOS
        _bringToFrontLoadingView ();
        #elif UNITY_ANDROID

        #endif
    }
}
