using UnityEngine;

namespace Belravio
{
    public class CrossPromo
    {
        private static CrossPromoPlugin _plugin;

        private static CrossPromoPlugin plugin
        {
            get
            {
                initialize();
                return _plugin;
            }
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void initialize()
        {
            if (_plugin != null)
            {
                return;
            }

#if UNITY_EDITOR || UNITY_IOS
            _plugin = new CrossPromoPlugin_Stub();
#else
            _plugin = new CrossPromoPlugin_Android();
#endif
        }

        public static void Show(float x, float y, float scale, float degree)
        {
            plugin.Show(x, y, scale, degree);
        }

        public static void Hide()
        {
            plugin.Hide();
        }

        public static Vector2 GetBannerSize(float scale = 1)
        {
            return plugin.GetBannerSize(scale);
        }
    }
}
