/*
 * Shows a bonus day marker in one of several looks. SetState turns on exactly the image that
 * matches the state and tints the day label's background from a color table that Awake builds from
 * the serialized colors, so Awake must run before SetState. Animate shakes the post-animation
 * image.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BonusIcon : MonoBehaviour
{
    public enum State
    {
        None,
        After,
        Current,
        CurrentAnimationAfter,
        Before
    }

    [SerializeField] private Color beforTextBgColor;
    [SerializeField] private Color currentTextBgColor;
    [SerializeField] private Color afterTextBgColor;

    [SerializeField] private Image afterImage;
    [SerializeField] private Image cunnretImage;
    [SerializeField] private Image currentImageAfterAnime;
    [SerializeField] private Image beforeImage;
    [SerializeField] private Text dayText;
    [SerializeField] private Image dayBg;

    /// <summary>
    /// Built in Awake. Current and CurrentAnimationAfter share one color, and None has no entry, so
    /// SetState(None) throws KeyNotFoundException.
    /// </summary>
    private Dictionary<State, Color> footerColorMap;
    private State currentState;

    private void Awake()
    {
        this.footerColorMap = new Dictionary<State, Color>()
        {
            { State.After, afterTextBgColor },
            { State.Current, currentTextBgColor },
            { State.CurrentAnimationAfter, currentTextBgColor },
            { State.Before, beforTextBgColor },
        };
    }

    public void SetState(State state)
    {
        afterImage.SetActive(state == State.After);
        cunnretImage.SetActive(state == State.Current);
        beforeImage.SetActive(state == State.Before);
        currentImageAfterAnime.SetActive(state == State.CurrentAnimationAfter);
        dayBg.color = footerColorMap[state];
    }

    public void SetText(string text)
    {
        dayText.text = text;
    }

    public void Animate()
    {
        var currentImg = (currentImageAfterAnime.transform as RectTransform);
        // Shakes the scale for 0.4 s with strength 0.4. It is visible only in
        // CurrentAnimationAfter, the one state that shows this image.
        currentImg.DOShakeScale(0.4f, 0.4f);
    }
}
