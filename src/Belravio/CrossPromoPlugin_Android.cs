/*
 * Shows a cross-promotion MREC banner from the AppLovin SDK over the Unity view on Android. The
 * constructor sizes the banner from the screen width. It then builds, on the UI thread, a
 * transparent full-screen FrameLayout that holds the ad view, hides it and requests the first ad.
 * Received ads are rendered through the listener, and failed loads are retried after three
 * seconds. Show positions, scales, rotates and reveals the banner; Hide hides it and requests the
 * next ad. Both post their work to the UI thread, where the views live.
 */
using System;
using UnityEngine;

namespace Belravio
{
    internal class CrossPromoPlugin_Android : CrossPromoPlugin
    {
        /// <summary>
        /// Java calls adReceived and failedToReceiveAd by name on this proxy, and they pass the
        /// result on to the delegates given by the plugin constructor.
        /// </summary>
        private class AppLovinAdLoadListener : AndroidJavaProxy
        {
            private Action<AndroidJavaObject> onAdReceived;
            private Action<int> onFailedToReceiveAd;

            public AppLovinAdLoadListener(Action<AndroidJavaObject> onAdReceived, Action<int> onFailedToReceiveAd)
                : base("com.applovin.sdk.AppLovinAdLoadListener")
            {
                this.onAdReceived = onAdReceived;
                this.onFailedToReceiveAd = onFailedToReceiveAd;
            }

            private void adReceived(AndroidJavaObject ad)
            {
                onAdReceived(ad);
            }

            private void failedToReceiveAd(int errorCode)
            {
                onFailedToReceiveAd(errorCode);
            }
        }
                
        /// <summary>
        /// Android view constants, read through JNI once when this type is initialized.
        /// </summary>
        private static int VISIBLE = new AndroidJavaClass("android.view.View").GetStatic<int>("VISIBLE");
        private static int GONE = new AndroidJavaClass("android.view.View").GetStatic<int>("GONE");
        
        private static int MATCH_PARENT = new AndroidJavaClass("android.view.ViewGroup$LayoutParams").GetStatic<int>("MATCH_PARENT");

        // クロスプロモバナーの広告ユニットID
        private const string SDK_KEY = "YOUR_APPLOVIN_SDK_KEY";
        private const string ZONE_ID = "YOUR_APPLOVIN_ZONE_ID";

        /// <summary>
        /// Base banner size, which the constructor multiplies by the screen width divided by 375.
        /// </summary>
        private const float BANNER_WIDTH = 194;
        private const float BANNER_HEIGHT = 225;

        private AndroidJavaObject jParentLayout;
        private AndroidJavaObject jCrossPromoBanner;
        private AppLovinAdLoadListener listener;
        /// <summary>
        /// Banner size in pixels at scale 1, fixed in the constructor; setLayout and GetBannerSize
        /// multiply it by the caller's scale.
        /// </summary>
        private Vector2 baseSize;

        public CrossPromoPlugin_Android()
        {
            listener = new AppLovinAdLoadListener(ad => onAdReceived(ad), errorCode => onFailedToReceiveAd(errorCode));
            AndroidJavaObject sdk = getAppLovinSdk();

            // サイズを画面解像度に合わせる (BANNER_WIDTH を基準とする)
            int width = getMetrics().Get<int>("widthPixels");
            // Example: a screen 1080 pixels wide gives 1080 / 375 = 2.88, so baseSize becomes
            // about 558.7 by 648 pixels.
            float scale = width / 375f;
            baseSize = new Vector2(BANNER_WIDTH * scale, BANNER_HEIGHT * scale);

            AndroidJavaObject jActivity = getCurrentActivity();
            // Views must be created on the UI thread, so jParentLayout and jCrossPromoBanner stay
            // null until this runnable has run.
            jActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                AndroidJavaObject size =
                        new AndroidJavaClass("com.applovin.sdk.AppLovinAdSize").GetStatic<AndroidJavaObject>("MREC");
                // The parent fills the whole content area and has a transparent background, so
                // only the banner is visible and it can be placed by absolute x and y.
                jParentLayout = new AndroidJavaObject("android.widget.FrameLayout", jActivity);
                jCrossPromoBanner = new AndroidJavaObject("com.applovin.adview.AppLovinAdView", sdk, size, jActivity);

                jParentLayout.Call("addView", jCrossPromoBanner);
                int jTransparentColor = new AndroidJavaClass("android.graphics.Color").GetStatic<int>("TRANSPARENT");
                jParentLayout.Call("setBackgroundColor", jTransparentColor);
                AndroidJavaObject layoutParams = new AndroidJavaObject("android.widget.FrameLayout$LayoutParams",
                        MATCH_PARENT, MATCH_PARENT);
                jActivity.Call("addContentView", jParentLayout, layoutParams);

                // Gives the banner its scale-1 size before the first ad loads; it stays hidden
                // until Show is called.
                setLayout(0, 0, 1, 0);
                jParentLayout.Call("setVisibility", GONE);

                load();
            }));
        }

        private static AndroidJavaObject getCurrentActivity()
        {
            var jClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            return jClass.GetStatic<AndroidJavaObject>("currentActivity");
        }

        private static AndroidJavaObject getAppLovinSdk()
        {
            var jAppLovinSdkSettings = new AndroidJavaObject("com.applovin.sdk.AppLovinSdkSettings");
            // Called again for every load, each time with a new settings object and the current
            // Activity.
            return new AndroidJavaClass("com.applovin.sdk.AppLovinSdk").CallStatic<AndroidJavaObject>("getInstance", SDK_KEY, jAppLovinSdkSettings, getCurrentActivity());
        }

        private static AndroidJavaObject getMetrics()
        {
            var jUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var jWindowManager =
                    jUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity").
                            Call<AndroidJavaObject>("getWindowManager");
            var jDisplay = jWindowManager.Call<AndroidJavaObject>("getDefaultDisplay");
            var jMetrics = new AndroidJavaObject("android.util.DisplayMetrics");

            // AndroidDisplayMetrics の使い方が正しくないみたい（値がおかしい）なので、直にアクセスしています
            if (getApiLevel() >= 17)
            {
                // getRealMetrics, added in API level 17, measures the full display including
                // system decorations.
                jDisplay.Call("getRealMetrics", jMetrics);
            }
            else
            {
                jDisplay.Call("getMetrics", jMetrics);
            }

            return jMetrics;
        }

        private static int getApiLevel()
        {
            var jBuildVersionClass = new AndroidJavaClass("android.os.Build$VERSION");
            var level = jBuildVersionClass.GetStatic<int>("SDK_INT");
            return level;
        }

        private void setLayout(float x, float y, float scale, float degree)
        {
            // Width and height in pixels are baseSize times scale, rounded; for example, 558.72 at
            // scale 0.5 gives 279.
            AndroidJavaObject layoutParams = new AndroidJavaObject("android.widget.FrameLayout$LayoutParams",
                    Mathf.RoundToInt(baseSize.x * scale), Mathf.RoundToInt(baseSize.y * scale));
            jCrossPromoBanner.Call("setLayoutParams", layoutParams);

            // x and y are multiplied by density, so callers pass density-independent units, the
            // same units that GetBannerSize returns.
            float density = getCurrentActivity()
                    .Call<AndroidJavaObject>("getResources")
                    .Call<AndroidJavaObject>("getDisplayMetrics")
                    .Get<float>("density");

            // 回転軸を広告の中心にする
            float pivotX = Mathf.Round(baseSize.x * scale * 0.5f);
            // The pivot is in pixels relative to the banner; with a base width of 558.72 at scale
            // 0.5, pivotX is round(139.68) = 140.
            float pivotY = Mathf.Round(baseSize.y * scale * 0.5f);

            jCrossPromoBanner.Call("setPivotX", pivotX);
            jCrossPromoBanner.Call("setPivotY", pivotY);
            jCrossPromoBanner.Call("setX", x * density);
            jCrossPromoBanner.Call("setY", y * density);
            // Android applies the rotation in degrees, clockwise about the pivot set above.
            jCrossPromoBanner.Call("setRotation", degree);
        }

        private void onAdReceived(AndroidJavaObject ad)
        {
            // Draws the received ad into the banner view without changing its visibility, so a
            // hidden banner stays hidden.
            jCrossPromoBanner.Call("renderAd", ad);
        }

        private void onFailedToReceiveAd(int errorCode)
        {
            // A Handler on the main looper waits 3000 ms, then posts load to the UI thread; each
            // failure schedules one more retry in this way.
            var jHandler = new AndroidJavaObject("android.os.Handler",
                    new AndroidJavaClass("android.os.Looper").CallStatic<AndroidJavaObject>("getMainLooper"));

            jHandler.Call<bool>("postDelayed", new AndroidJavaRunnable(() =>
            {
                getCurrentActivity().Call("runOnUiThread", new AndroidJavaRunnable(() => load()));
            }), /* delayInMills */ 3000L);
        }

        public void Show(float x, float y, float scale, float degree)
        {
            getCurrentActivity().Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                // The layout is applied again on every Show, so a new position, scale or angle
                // takes effect before the banner becomes visible.
                setLayout(x, y, scale, degree);

                jParentLayout.Call("setVisibility", VISIBLE);
            }));
        }

        public void Hide()
        {
            getCurrentActivity().Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                jParentLayout.Call("setVisibility", GONE);

                load();     // 表示間隔 30 秒制限に引っかかっている場合に次の広告を予約するため
            }));
        }

        public Vector2 GetBannerSize(float scale = 1)
        {
            float density = getCurrentActivity()
                    .Call<AndroidJavaObject>("getResources")
                    .Call<AndroidJavaObject>("getDisplayMetrics")
                    .Get<float>("density");
            // Converts pixels back to the density-independent units used by Show; for example,
            // 558.72 at scale 1 and density 3 gives about 186.2.
            return baseSize * scale / density;
        }

        private void load()
        {
            // Uses the shared listener, so the result arrives in onAdReceived or
            // onFailedToReceiveAd.
            var jAdService = getAppLovinSdk().Call<AndroidJavaObject>("getAdService");
            jAdService.Call("loadNextAdForZoneId", ZONE_ID, listener);
        }
    }
}
