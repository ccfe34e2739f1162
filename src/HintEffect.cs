/*
 * Moves a few pooled hint particles, one after another, from around a start point to a destination
 * point. Start creates the pool and preloads three objects. Play places each rented particle at a
 * random offset near the start and tweens it to the destination. Each particle returns to the pool
 * when its tween completes, and onComplete runs after the last one.
 */
using System;
using DG.Tweening;
using UniRx;
using UnityEngine;
using Random = UnityEngine.Random;

public class HintEffect : MonoBehaviour
{
    private static readonly Ease easing = Ease.OutCubic;
    private static readonly float spreadDuration = 0.2f;
    private static readonly float duration = 0.4f;
    private static readonly float convergenceDelay = 0.05f;

    [SerializeField] private PoolParticleObject _pooledPrefab;
    [SerializeField] private GameObject container;
    [SerializeField] private RectTransform startLocator;
    [SerializeField] private RectTransform destLocator;

    private ParticleObjectPool particleObjectPool;
    private Vector2 startPosition;
    private Vector2 destPosition;
    private float spreadValue = 10f;
    
    public Vector3 StartLocatorPosition { get; set; }
    public Vector3 DestLocatorPosition { get; set; }
    public int CountOfParticles { get; set; }

    void Awake()
    {
        CountOfParticles = 3;
        container.SetActive(false);
    }

    // Start is called before the first frame update
    void Start()
    {
        particleObjectPool = new ParticleObjectPool(_pooledPrefab, container.transform);
        particleObjectPool.PreloadAsync(3, 1)
            .Subscribe(_ => { });
    }

    public void Play(Action onComplete = null)
    {
        startLocator.position = StartLocatorPosition;
        startPosition = startLocator.anchoredPosition;
        destLocator.position = DestLocatorPosition;
        destPosition = destLocator.anchoredPosition;
        container.SetActive(true);
        for (var i = 0; i < CountOfParticles; i++)
        {
            var particle = particleObjectPool.Rent();
            var rectTransform = (RectTransform)particle.transform;
            // Particles appear directly at a scattered point within ±10 units of the start, with
            // no spread stage, and then only converge.
            var pos = new Vector2(Random.Range(-spreadValue, spreadValue), Random.Range(-spreadValue, spreadValue)) + startPosition;
            rectTransform.anchoredPosition = pos;
            
            // Each tween lasts 0.4s and waits i × 0.05s. With the default three particles they
            // leave at 0s, 0.05s and 0.1s, and the last arrives at 0.5s, which is why onComplete
            // is attached to it.
            var sequence =rectTransform.DOAnchorPos(destPosition, duration)
                .SetEase(easing).
                SetDelay(i * convergenceDelay).SetRecyclable();
            
            if (i == CountOfParticles - 1)
            {
                sequence.OnComplete(() => {
                    particleObjectPool.Return(particle);
                    onComplete?.Invoke();
                });
            }
            else
            {
                sequence.OnComplete(() => {
                    particleObjectPool.Return(particle);
                });
            }
        }
    }

    public void Stop()
    {
        container.SetActive(false);
    }
}
