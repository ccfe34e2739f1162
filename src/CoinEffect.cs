/*
 * Plays a burst of pooled coin images that fly out from a start point and then gather at a
 * destination, with a sound at each stage. Start builds and preloads the pool, so Play relies on
 * Start having run. The caller sets StartLocatorPosition, DestLocatorPosition and CountOfParticles
 * first. Each coin gets its own DOTween sequence, which returns the coin to the pool when it
 * finishes.
 */
using System;
using DG.Tweening;
using Belravio;
using Belravio.Audio;
using UniRx;
using UnityEngine;
using Random = UnityEngine.Random;

public class CoinEffect : MonoBehaviour
{
    public static readonly int MaxCountOfParticles = 80;
    private static readonly Ease spreadEasing = Ease.OutCubic;
    private static readonly Ease convergenceEasing = Ease.OutCubic;
    private static readonly float spreadDuration = 0.2f;
    private static readonly float convergenceDuration = 0.4f;
    private static readonly float convergenceDelay = 0.2f;
    private static readonly float spreadDelay = 0f;

    [SerializeField] private PoolParticleObject _pooledPrefab;
    [SerializeField] private GameObject container;
    [SerializeField] private RectTransform startLocator;
    [SerializeField] private RectTransform destLocator;

    private ParticleObjectPool coinObjectPool;
    private Vector2 startPosition;
    private Vector2 destPosition;
    private readonly float spreadValue = 80f;
    
    public Vector3 StartLocatorPosition { get; set; }
    public Vector3 DestLocatorPosition { get; set; }
    public int CountOfParticles { get; set; }

    void Awake()
    {
        CountOfParticles = MaxCountOfParticles;
        container.SetActive(false);
    }

    // Start is called before the first frame update
    void Start()
    {
        coinObjectPool = new ParticleObjectPool(_pooledPrefab, container.transform);
        coinObjectPool.PreloadAsync(MaxCountOfParticles, 1)
            .Subscribe(_ => { });
    }

    public void Play(Action onComplete = null)
    {
        // Writing the world positions to the locators and reading back anchoredPosition turns them
        // into anchored coordinates that DOAnchorPos can target.
        startLocator.position = StartLocatorPosition;
        startPosition = startLocator.anchoredPosition;
        destLocator.position = DestLocatorPosition;
        destPosition = destLocator.anchoredPosition;
        container.SetActive(true);

        // For example, a CountOfParticles of 120 is capped to 80 coins with a step of 0.0025s. The
        // last coin then waits 0.2 + 79 × 0.0025 = 0.3975s before converging, so arrivals spread
        // over about 0.2s. With a count of zero or less the loop never runs and onComplete is
        // never invoked.
        var countOfParticles = Math.Min(MaxCountOfParticles, CountOfParticles);
        var step = 0.2f / countOfParticles;
        // With fewer than 30 coins, they scatter within ±40 units of the start instead of ±80.
        var value = countOfParticles < 30 ? spreadValue / 2 : spreadValue;
        var audioManager = AudioManager.Instance;
        for (var i = 0; i < countOfParticles; i++)
        {
            var coin = coinObjectPool.Rent();
            var rectTransform = (RectTransform) coin.transform;
            rectTransform.anchoredPosition = startPosition;
            var pos = new Vector2(Random.Range(-value, value), Random.Range(-value, value)) + startPosition;

            Sequence mySequence = DOTween.Sequence();
            var spread = rectTransform.DOAnchorPos(pos, spreadDuration)
                .SetEase(spreadEasing).SetRecyclable().OnStart(() => { audioManager.PlaySE(SE.se_show_coins); });
            mySequence.Append(spread);

            var convergence = rectTransform.DOAnchorPos(destPosition, convergenceDuration)
                .SetEase(convergenceEasing).SetDelay(convergenceDelay + i * step).SetRecyclable().OnComplete(() =>
                {
                    audioManager.PlaySE(SE.se_get_coins);
                });
            mySequence.Append(convergence);

            // Only the last coin's sequence calls onComplete. Every coin's tweens share the same
            // durations and this coin has the largest delay, so it finishes last.
            if (i == countOfParticles - 1)
            {
                mySequence.OnComplete(() =>
                {
                    coinObjectPool.Return(coin);
                    onComplete?.Invoke();
                });
            }
            else
            {
                mySequence.OnComplete(() =>
                {
                    coinObjectPool.Return(coin);
                });
            }

            mySequence.Play();
        }
    }

    /// <summary>
    /// Only hides the container; it neither kills running tweens nor returns rented coins.
    /// </summary>
    public void Stop()
    {
        container.SetActive(false);
    }
}
