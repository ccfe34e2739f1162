/*
 * On Start, replaces the attached Text's content with the string TextManager returns for the
 * serialized localization key.
 */
using UnityEngine;
using UnityEngine.UI;

namespace fill {

    [RequireComponent(typeof(Text))]
    public class LocalizeText : MonoBehaviour {
        [SerializeField]
        string localizationKey;

        void Start () {
            var t = GetComponent<Text>();
            t.text = TextManager.Instance.GetText(localizationKey);
        }
    }
}
