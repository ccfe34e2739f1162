/*
 * Shows the stage-clear dialog: it slides a container in from the left, then arranges and reveals
 * the home, share, next and reward-bonus buttons according to the dialog type. Every click stream
 * is gated by isAnimationPlaying, which Show sets and the type's completion callback on the slide
 * tween clears, so clicks during the slide are ignored. The first-stage variant shakes the reward
 * button in a loop and switches itself to the next-only layout once that button is clicked.
 * Callers read next and reward clicks through the exposed observables, and a next click also
 * destroys the dialog ten frames later.
 */
using System;
using System.Linq;
using DG.Tweening;
using Belravio;
using Belravio.Audio;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class ClearDialogController : MonoBehaviour {
    public enum DialogType {
        None,
        FirstStage,
        NextButtonOnly,
        NextAndBonusButton,
    }

    /// <summary>
    /// Filled by SetStageInfo; for example, level 3 and stage 12 give "Level 3 - 12".
    /// </summary>
    private static readonly string LevelInfoFormat = "Level {0} - {1}";
    private static readonly float DestinationX = 0f;
    private static readonly float FadeInDuration = 0.4f;
    private static readonly Ease ShakeEase = Ease.InOutBounce;

    [SerializeField]
    Image clearStar;
    [SerializeField]
    Text levelText;
    [SerializeField]
    Text clearText;
    [SerializeField]
    Button homeButton;
    [SerializeField]
    Button shareButton;
    [SerializeField]
    RewardBonusButton rewardBonusButton;
    [SerializeField]
    Button nextButton;
    [SerializeField]
    RectTransform container;
    [SerializeField]
    BlinkImage fingerIcon;

    DialogType dialogType;
    RewardBonusType rewardBonusType;

    Sequence tween;

    /// <summary>
    /// When true at Show time, every button is disabled and stays disabled until Interactable(true)
    /// is called.
    /// </summary>
    public bool PendingAds { get; set; }

    /// <summary>
    /// True from Show until the slide-in finishes; all click streams drop events while it is set.
    /// </summary>
    bool isAnimationPlaying;

    /// <summary>
    /// Starts the container 270 units left of its resting x of 0 so that Show can slide it in.
    /// </summary>
    void Awake() {
        container.SetAnchoredPosX(-270f);
    }

    void Start() {
        // Home destroys the dialog immediately, without the ten-frame wait that next uses.
        homeButton.OnClickAsObservable()
            .Where(_ => !isAnimationPlaying)
            .Subscribe(_ => {
                Hide();
                ManagerBase<AudioManager>.Instance.PlaySE(SE.se_select);
                SceneHelper.LoadMainScene();
            });

        shareButton.OnClickAsObservable()
            .Where(_ => !isAnimationPlaying)
            .Subscribe(_ => {
                ManagerBase<AudioManager>.Instance.PlaySE(SE.se_select);
                var gameManager = BelravioLegacy.Singleton<fill.GameManager>.Instance;
                var text = TextManager.Instance.GetFormat(TextData.complete_share_messag, gameManager.PlayStageLevel, gameManager.PlayStageNumber);
                fill.NativePlugin.PostShare(text, "https://twitter.com/ExampleStudio/status/100000000000000000/photo/1");
            });

        // Next clicks pass the same animation gate and one-second throttle that external
        // subscribers see, then destroy the dialog after ten frames.
        OnNextClickAsObservable()
            .Subscribe(_ => {
                Hide(true);
            });
    }

    /// <summary>
    /// The shake sequence loops forever and is not bound to this object, so it has to be killed
    /// here.
    /// </summary>
    void OnDestroy() {
        if (tween != null) {
            tween.Kill();
        }
    }

    /// <summary>
    /// Each call builds a new chain with its own one-second ThrottleFirst, so a second click within
    /// a second of the first is dropped.
    /// </summary>
    public IObservable<Unit> OnRewardClickAsObservable() {
        return rewardBonusButton.OnClickAsObservable()
            .Where(_ => !isAnimationPlaying)
            .ThrottleFirst(TimeSpan.FromSeconds(1.0d));
    }

    public IObservable<Unit> OnNextClickAsObservable() {
        return nextButton.OnClickAsObservable()
            .Where(_ => !isAnimationPlaying)
            .ThrottleFirst(TimeSpan.FromSeconds(1.0d));
    }

    public void SetStageInfo(int level, int stage) {
        levelText.text = string.Format(LevelInfoFormat, level, stage);
        var color = ColorPalette.GetLevelColor(level);
        clearText.color = color;
        levelText.color = color;
    }

    /// <summary>
    /// This only sets button interactability; the animation gate in the click streams applies
    /// independently of it.
    /// </summary>
    public void Interactable(bool enable) {
        homeButton.interactable = enable;
        shareButton.interactable = enable;
        nextButton.interactable = enable;
        rewardBonusButton.Interactable = enable;
    }

    /// <summary>
    /// Lays out the dialog first and then starts the slide; the type's setup method runs when the
    /// tween completes and opens the animation gate. A type of None gets no completion callback, so
    /// isAnimationPlaying stays true and every click stream stays closed.
    /// </summary>
    public void Show(DialogType dialogType, RewardBonusType rewardBonusType = RewardBonusType.Nothing) {
        isAnimationPlaying = true;

        Layout(dialogType);

        rewardBonusButton.SetType(rewardBonusType);

        if (PendingAds) {
            Interactable(false);
        }

        var tweener = container.DOLocalMoveX(DestinationX, FadeInDuration)
            .SetEase(Ease.OutBack);

        switch (dialogType) {
            case DialogType.FirstStage:
                fingerIcon.Show();
                nextButton.SetActive(false);
                rewardBonusButton.SetMovieIconVisible(false);
                tweener.OnComplete(SetUpFirstStage);
                break;
            case DialogType.NextButtonOnly:
                fingerIcon.Hide();
                rewardBonusButton.SetActive(false);
                nextButton.SetActive(true);
                tweener.OnComplete(SetupNextButtonOnly);
                break;
            case DialogType.NextAndBonusButton:
                fingerIcon.Hide();
                tweener.OnComplete(Setup);
                nextButton.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Reapplies visibility and layout without animating; the first-stage flow uses it when the
    /// reward button is clicked.
    /// </summary>
    public void ChangeType(DialogType type) {
        switch (type) {
            case DialogType.FirstStage:
                fingerIcon.Show();
                nextButton.SetActive(false);
                rewardBonusButton.SetMovieIconVisible(false);
                break;
            case DialogType.NextButtonOnly:
                fingerIcon.Hide();
                rewardBonusButton.SetActive(false);
                nextButton.SetActive(true);
                break;
            case DialogType.NextAndBonusButton:
                fingerIcon.Hide();
                rewardBonusButton.SetActive(true);
                rewardBonusButton.SetMovieIconVisible(true);
                nextButton.SetActive(false);
                break;
        }

        Layout(type);
    }

    /// <summary>
    /// With wait set, destruction is deferred ten frames through a timer bound to this object.
    /// </summary>
    void Hide(bool wait = false) {
        if (!wait) {
            Destroy(gameObject);
            return;
        }

        (from _ in Observable.TimerFrame(10)
            select _).Subscribe(_ => {
            Destroy(gameObject);
        }).AddTo(this);
    }

    /// <summary>
    /// The next-only layout is 242 high with the next button at -206. The two-button layouts are 60
    /// taller at 302 and move the next button down to -266, so the reward button takes -206.
    /// </summary>
    void Layout(DialogType type) {
        var recipeT = nextButton.transform as RectTransform;
        var rewardT = rewardBonusButton.transform as RectTransform;

        switch (type) {
            case DialogType.NextButtonOnly:
                container.SetSizeDeltaY(242);
                recipeT.SetAnchoredPosY(-206);
                break;
            case DialogType.FirstStage:
            case DialogType.NextAndBonusButton:
                container.SetSizeDeltaY(302);
                rewardT.SetAnchoredPosY(-206);
                recipeT.SetAnchoredPosY(-266);
                break;
        }
    }

    /// <summary>
    /// The switch to next-only runs one frame after the reward click rather than inside it.
    /// </summary>
    void SetUpFirstStage() {
        isAnimationPlaying = false;
        ShowParticle();

        rewardBonusButton.OnClickAsObservable()
            .DelayFrame(1)
            .Subscribe(_ => {
                ChangeType(DialogType.NextButtonOnly);
            });

        StartRewardButtonAnimation();
    }

    void SetupNextButtonOnly() {
        isAnimationPlaying = false;
        ShowParticle();
    }

    /// <summary>
    /// The next button appears one second after the slide ends, so for that second the reward
    /// button is the only way forward.
    /// </summary>
    void Setup() {
        isAnimationPlaying = false;
        ShowParticle();

        (from _ in Observable.Timer(TimeSpan.FromSeconds(1.0d))
            select _).Subscribe(_ => {
            nextButton.SetActive(true);
        }).AddTo(this);
    }

    /// <summary>
    /// Converts the star's world position to screen space with the main camera so the particle
    /// appears over the star.
    /// </summary>
    void ShowParticle() {
        Vector2 pos = RectTransformUtility.WorldToScreenPoint(Camera.main, clearStar.transform.position);
        DialogManager.Instance.ShowParticle(pos);
    }

    /// <summary>
    /// Called once the slide has finished; the shake starts 0.4 s later.
    /// </summary>
    void StartRewardButtonAnimation() {
        var delay = TimeSpan.FromSeconds(0.4f);
        (from _ in Observable.Timer(delay)
            select _).Subscribe(_ => {
                // Loops forever with a 2 s wait before each 15° shake; OnDestroy kills it because the
                // timer's AddTo does not own the tween.
                tween = DOTween.Sequence()
                    .Append(rewardBonusButton.transform.DOShakeRotation(0.2f, new Vector3(0f, 0f, 15f), 8, 90f, true))
                    .PrependInterval(2f)
                    .SetLoops(-1);
            }
        ).AddTo(this);
    }
}
