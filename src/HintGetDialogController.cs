/*
 * Shows a hint-reward dialog that starts 320 units to the right. When Show is called it slides to
 * x 0 in 0.2 s and plays a sound and haptic feedback. On OK it plays a sound, emits once on its
 * hide stream, completes that stream, and then destroys itself.
 */
using System;
using DG.Tweening;
using Belravio;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class HintGetDialogController : MonoBehaviour {
    private static readonly Vector2 positionHide = new Vector2(320F, 0F);
    private static readonly float destinationX = 0F;


    [SerializeField]
    Text countText;
    [SerializeField]
    Button okButton;

    private float fadeInDuration = 0.2F;

    /// <summary>
    /// Completed in Hide, so a subscriber added after Hide receives only the completion.
    /// </summary>
    private Subject<Unit> onHideSubject = new Subject<Unit>();

    public RectTransform RectTransform {
        get {
            return this.transform as RectTransform;
        }
    }

    void Awake() {
        this.transform.localPosition = positionHide;
    }

    void Start() {
        okButton.OnClickAsObservable()
            .Subscribe(_ => {
                Hide();
            });
    }

    public void Show() {
        this.RectTransform.DOLocalMoveX(destinationX, fadeInDuration)
            .SetEase(Ease.OutBack);
        ManagerBase<AudioManager>.Instance.PlaySE(Belravio.Audio.SE.se_get_hint);
        HapticFeedback.Generate(Haptic.FeedBackType.NortificationSuccess);
    }

    public void SetCount(string text) {
        countText.text = text;
    }

    public void Hide() {
        ManagerBase<AudioManager>.Instance.PlaySE(Belravio.Audio.SE.se_select);

        // Emitted before Destroy so subscribers can react while the object still exists.
        onHideSubject.OnNext(Unit.Default);
        onHideSubject.OnCompleted();
        Destroy(gameObject);
    }
    
    public IObservable<Unit> OnHideAsObservable() {
        return onHideSubject;
    }

}
