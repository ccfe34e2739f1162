/*
 * Builds a simple message dialog through chained setters that each return the same instance.
 * Either button plays the select sound and destroys the dialog. Callers learn which button was
 * pressed by subscribing to the button observables, which are fed by the same clicks the internal
 * handlers use.
 */
using System;
using Belravio;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class InfoDialog : MonoBehaviour {
    public enum DialogLayout {
        Horizontal,
        Vertical,
    }

    /// <summary>
    /// 表示するボタンの種類。
    /// </summary>
    public enum DialogType {
        None,
        OKCancel,
        OKOnly,
    }

    [SerializeField]
    Text titleText;
    [SerializeField]
    Text messageText;
    [SerializeField]
    Button okButton;
    [SerializeField]
    Button cancelButton;
    [SerializeField]
    Text okButtonLabel;
    [SerializeField]
    Text cancelButtonLabel;

    public void Start() {
        okButton.OnClickAsObservable()
            .Subscribe(_ => {
                ManagerBase<AudioManager>.Instance.PlaySE(Belravio.Audio.SE.se_select);
                Destroy(gameObject);
            });

        cancelButton.OnClickAsObservable()
            .Subscribe(_ => {
                ManagerBase<AudioManager>.Instance.PlaySE(Belravio.Audio.SE.se_select);
                Destroy(gameObject);
            });
    }

    public IObservable<Unit> OnOkClickAsObservable() {
        return okButton.OnClickAsObservable();
    }

    public IObservable<Unit> OnCancelClickAsObservable() {
        return cancelButton.OnClickAsObservable();
    }

    /// <summary>
    /// A null or empty title keeps whatever text the prefab already has; the same rule holds for
    /// both button labels.
    /// </summary>
    public InfoDialog SetTitle(string title) {
        if (string.IsNullOrEmpty(title)) {
            return this;
        }
        titleText.text = title;
        return this;
    }

    /// <summary>
    /// A null or empty message hides the message text instead of clearing it.
    /// </summary>
    public InfoDialog SetMessage(string message) {
        if (string.IsNullOrEmpty(message)) {
            messageText.SetActive(false);
            return this;
        }
        messageText.text = message;
        messageText.SetActive(!string.IsNullOrEmpty(message));
        return this;
    }

    public InfoDialog SetOkButtonLabel(string text) {
        if (string.IsNullOrEmpty(text)) {
            return this;
        }
        okButtonLabel.text = text;
        return this;
    }

    public InfoDialog SetCancelButtonLabel(string text) {
        if (string.IsNullOrEmpty(text)) {
            return this;
        }
        cancelButtonLabel.text = text;
        return this;
    }

    /// <summary>
    /// Only OKOnly changes anything, and it hides cancel; None and OKCancel leave both buttons as
    /// they are.
    /// </summary>
    public InfoDialog SetDialogType(DialogType type) {
        if (type == DialogType.OKOnly) {
            cancelButton.SetActive(false);
        }
        return this;
    }
}
