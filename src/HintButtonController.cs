/*
 * Drives a hint button whose look depends on a State. SetState stores the state, toggles the hint
 * and coin icons, badge, count and notice, and picks the normal or grayed background.
 * OnClickAsObservable reports, on each click, whichever state is stored at that moment, so
 * subscribers decide what a click means.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using UniRx;

public class HintButtonController : MonoBehaviour
{
    public enum State
    {
        None,
        HintGrayout,
        HintFinger,
        HintIcon,
        CoinIcon
    }

    [SerializeField] private Color hintBgColor;
    [SerializeField] private Color hintBgGlayoutColor;

    [SerializeField] private Button button;

    [SerializeField] private GameObject coinIcon;
    [SerializeField] private GameObject hintIcon;

    [SerializeField] private Image hintBackGounrd;
    [SerializeField] private Image hintBatch;
    [SerializeField] private Text hintCount;
    [SerializeField] private Text notice;

    /// <summary>
    /// Serialized, so the Inspector value is what clicks report until SetState is first called.
    /// </summary>
    [SerializeField] private State curentState;

    public void SetState(State state)
    {
        curentState = state;

        // None matches no case, so it is stored but leaves every widget unchanged.
        switch (state)
        {
            case State.HintGrayout:
                hintIcon.SetActive(true);
                coinIcon.SetActive(false);
                hintBackGounrd.color = hintBgGlayoutColor;
                hintBatch.SetActive(false);
                hintCount.SetActive(false);
                notice.SetActive(false);

                break;
            case State.HintFinger:
                hintIcon.SetActive(true);
                coinIcon.SetActive(false);
                hintBackGounrd.color = hintBgColor;
                hintBatch.SetActive(true);
                hintCount.SetActive(false);
                notice.SetActive(true);

                break;
            case State.HintIcon:
                hintIcon.SetActive(true);
                coinIcon.SetActive(false);
                hintBackGounrd.color = hintBgColor;
                hintBatch.SetActive(true);
                hintCount.SetActive(true);
                notice.SetActive(false);

                break;

            // Only swaps the icons. Background color, badge, count and notice keep whatever the
            // previous state set.
            case State.CoinIcon:
                hintIcon.SetActive(false);
                coinIcon.SetActive(true);

                break;
        }
    }

    public IObservable<State> OnClickAsObservable()
    {
        // The lambda reads the field at click time, not when this method is called.
        return button.OnClickAsObservable().Select(_ => curentState);
    }
}
