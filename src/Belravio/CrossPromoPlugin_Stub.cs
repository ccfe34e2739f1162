/*
 * Banner implementation with no effect, which CrossPromo picks in the editor and on iOS; it
 * reports a size of zero.
 */
using UnityEngine;

namespace Belravio
{
    internal class CrossPromoPlugin_Stub : CrossPromoPlugin
    {
        public void Show(float x, float y, float scale, float degree)
        {
        }

        public void Hide()
        {
        }

        public Vector2 GetBannerSize(float scale = 1f)
        {
            return Vector2.zero;
        }
    }
}
