/*
 * Contract for placing, rotating, scaling, hiding and measuring an on-screen banner.
 */
using UnityEngine;
namespace Belravio
{
    interface CrossPromoPlugin
    {
        void Show (float x, float y, float scale, float degree);

        void Hide ();

        Vector2 GetBannerSize (float scale = 1f);
    }
}
