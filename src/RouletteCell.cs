/*
 * Blinks a roulette cell's image four times between its original color and a paler, brighter
 * variant, then reports completion.
 */
using System;
using System.Collections;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class RouletteCell : MonoBehaviour {
    private static readonly int BlinkCount = 4;
    private static readonly float BlinkDuration = 0.08f;

    [SerializeField]
    Image image;

    Color defaultColor;
    Color blinkColor;

    /// <summary>
    /// For example, a default color at HSV (0.5, 0.8, 0.7) blinks at (0.5, 0.6, 0.8). Both colors
    /// are set here, so Animate relies on Start having run first.
    /// </summary>
    void Start() {
        // Save default color.
        defaultColor = image.color;

        // Generate blink color.
        float h, s, v;
        Color.RGBToHSV(defaultColor, out h, out s, out v);
        s -= 0.2f;
        v += 0.1f;
        blinkColor = Color.HSVToRGB(h, s, v);
    }

    /// <summary>
    /// The coroutine stream emits once when BlinkLoop ends, after 4 × 2 × 0.08 = 0.64 s. Binding it
    /// to this object drops the callback if the cell is destroyed first.
    /// </summary>
    public void Animate(Action onComplete = null) {
        Observable.FromCoroutine(() => BlinkLoop())
            .Subscribe(_ => {
                if (onComplete != null) {
                    onComplete();
                }
            })
            .AddTo(this);
    }

    IEnumerator BlinkLoop() {
        for (var i = 0; i < BlinkCount; i++) {
            image.color = blinkColor;
            yield return new WaitForSeconds(BlinkDuration);
            image.color = defaultColor;
            yield return new WaitForSeconds(BlinkDuration);
        }
    }
}
