/*
 * A selectable box that switches between closed and open artwork, exposes its button clicks as a
 * stream and plays a shake-scale tween. Each setter returns the instance so calls can be chained.
 * StopAnimation acts on the tween that Animate stores, so Animate must have run first.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Box : MonoBehaviour {
  [SerializeField]
  GameObject closeImage;

  [SerializeField]
  GameObject openImage;

  [SerializeField]
  Button button;

  /// <summary>
  /// Holds only the most recent tween; each Animate call overwrites it.
  /// </summary>
  Tweener tweener;

  /// <summary>
  /// Exactly one of the two images is active: true shows the open artwork, false the closed
  /// artwork.
  /// </summary>
  public Box SetOpen (bool open) {
    closeImage.SetActive (!open);
    openImage.SetActive (open);
    return this;
  }

  public IObservable<Unit> OnSelectAsObservable () {
    return button.OnClickAsObservable ();
  }

  public Box SetVisible (bool visible) {
    gameObject.SetActive (visible);
    return this;
  }

  public Box Animate () {
    return Animate (0f, null, null);
  }

  public Box Animate (Action onComplete) {
    return Animate (0f, null, onComplete);
  }

  public Box Animate (float delay, Action onStart = null, Action onComplete = null) {
    // DOShakeScale arguments: 0.4 s duration, 0.4 strength, 10 vibrato, 90 randomness, fade-out
    // on; SetDelay holds the start, so onStart fires only after the delay.
    tweener = (transform as RectTransform)
      .DOShakeScale (0.4f, 0.4f, 10, 90f, true)
      .SetDelay (delay);

    if (onStart != null) {
      tweener.OnStart (() => { onStart (); });
    }

    if (onComplete != null) {
      tweener.OnComplete (() => { onComplete (); });
    }

    return this;
  }

  public void StopAnimation () {
    // Kill(true) completes the tween before killing it, so the scale settles at its end value and
    // any OnComplete callback runs.
    tweener.Kill (true);
  }
}
