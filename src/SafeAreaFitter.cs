/*
 * Keeps a RectTransform's anchors matched to the screen's safe area, polling each frame and
 * re-anchoring only on change; AddTo ends polling with this component.
 */
using UniRx;
using UnityEngine;

public class SafeAreaFitter : MonoBehaviour
{
    [SerializeField] RectTransform safeAreaContent;

    private Rect lastSafeArea;

    void Start()
    {
        Observable
            .EveryUpdate()
            .Subscribe(_ =>
            {
                var safeArea = Screen.safeArea;

                if (safeArea == lastSafeArea)
                {
                    return;
                }

                ApplySafeArea(safeArea);

                lastSafeArea = safeArea;
            })
            .AddTo(this);
    }

    private void ApplySafeArea(Rect safeArea)
    {
        // Anchors are 0–1 screen fractions: on a 2340-high screen, safe area y 100 and height 2140
        // give anchor y from about 0.043 to 0.957.
        var anchorMin = safeArea.position;
        var anchorMax = safeArea.position + safeArea.size;

        anchorMin.x /= Screen.width;
        anchorMin.y /= Screen.height;
        anchorMax.x /= Screen.width;
        anchorMax.y /= Screen.height;

        safeAreaContent.anchorMin = anchorMin;
        safeAreaContent.anchorMax = anchorMax;
    }
}
