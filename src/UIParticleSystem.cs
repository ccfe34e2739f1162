using System;
using UniRx;
using UnityEngine;

/// <summary>
/// A particle burst drawn on the UI: Play shows it at ScreenSpaceStartPoint for duration seconds.
/// </summary>
public class UIParticleSystem : MonoBehaviour
{
    [SerializeField] private float duration = 1f;

    private IDisposable hideTimer;

    /// <summary>
    /// The layer the burst is drawn in; Play moves this object under it.
    /// </summary>
    public RectTransform Parent { get; set; }

    public Vector2 ScreenSpaceStartPoint { get; set; }

    public void Play()
    {
        transform.SetParent(Parent, false);
        // On an overlay canvas a screen point is also the world position.
        transform.position = ScreenSpaceStartPoint;
        gameObject.SetActive(true);
        hideTimer?.Dispose();
        hideTimer = Observable.Timer(TimeSpan.FromSeconds(duration))
            .Subscribe(_ => gameObject.SetActive(false))
            .AddTo(this);
    }
}
