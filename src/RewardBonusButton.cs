/*
 * Wraps the reward-bonus button, switching between a roulette image and a treasure-box image and
 * toggling its movie icons.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class RewardBonusButton : MonoBehaviour {
    [SerializeField]
    Image roulette;
    [SerializeField]
    Image tresureBox;

    [SerializeField]
    Button button;

    [SerializeField]
    Image[] movieIcons;

    public bool Interactable {
        get {
            return button.interactable;
        }
        set {
            button.interactable = value;
        }
    }

    /// <summary>
    /// Shows only the image that matches the type. For any other type both images stay hidden and
    /// the button keeps its previous target graphic, so its press tinting follows whichever image
    /// was set last.
    /// </summary>
    public void SetType(RewardBonusType type) {
        roulette.SetActive(type == RewardBonusType.Roulette);
        tresureBox.SetActive(type == RewardBonusType.TresureBox);

        switch (type) {
            case RewardBonusType.Roulette:
                button.targetGraphic = roulette;
                break;
            case RewardBonusType.TresureBox:
                button.targetGraphic = tresureBox;
                break;
        }
    }

    public void SetMovieIconVisible(bool visible) {
        foreach (var icon in movieIcons) {
            icon.SetActive(visible);
        }
    }

    public IObservable<Unit> OnClickAsObservable() {
        return button.OnClickAsObservable();
    }
}
