/*
 * Controls a dialog that starts off to the side, slides in with a sound and haptic cue when Show
 * is called, and destroys itself when its OK button is clicked. Awake parks it at the hidden
 * offset so that Show's tween has distance to travel.
 */
using DG.Tweening;
using Belravio;
using Belravio.Audio;
using UniRx;
using UnityEngine;
using Haptic;
using UnityEngine.UI;

/// <summary>
/// アップデート情報を表示するダイアログコントローラ
/// </summary>
public class UpdateInfoDialogController : MonoBehaviour
{
	[SerializeField] private Text titleText;
	[SerializeField] private Text countText;
	[SerializeField] private Text messageText;
	[SerializeField] private RectTransform iconHint;
	[SerializeField] private Button okButton;

	private readonly float fadeInDuration = 0.2f;

	/// <summary>
	/// Local start offset for the dialog; Show tweens only X back to destinationX, so Y stays at 0.
	/// </summary>
	private static readonly Vector2 positionHide = new Vector2(320f, 0f);
	private static readonly float destinationX = 0f;

	public Text TitleText
	{
		get { return titleText; }
	}

	public Text CountText
	{
		get { return countText; }
	}

	public Text MessageText
	{
		get { return messageText; }
	}

	private RectTransform RectTransform
	{
		get { return transform as RectTransform; }
	}

	void Awake()
	{
		transform.localPosition = positionHide;
	}

	// Use this for initialization
	void Start () {
		// An OK click goes straight to Hide.
		okButton.OnClickAsObservable ()
		        .Subscribe (_ => {
			Hide();
		});
	}

	public void Show()
	{
		RectTransform.DOLocalMoveX(destinationX, fadeInDuration)
		             .SetEase(Ease.OutBack);

		AudioManager.Instance.PlaySE(SE.se_get_hint);
		HapticFeedback.Generate(Haptic.FeedBackType.NortificationSuccess);
	}

	public void Hide()
	{
		AudioManager.Instance.PlaySE(SE.se_select);

		// There is no slide-out; destroying the object ends the dialog for good.
		Destroy(gameObject);
	}
}
