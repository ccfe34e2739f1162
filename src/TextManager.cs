/*
 * Scene-persistent singleton that updates TextData's language in Awake and forwards text and
 * format lookups to it; the string indexer is the same as GetText.
 */
using UnityEngine;

public class TextManager : MonoBehaviour
{
    public static TextManager Instance { get; private set; }

    [SerializeField]
    TextData textData;

    void Awake()
    {
        Instance = this;
        textData.UpdateLanguage();
        DontDestroyOnLoad(gameObject);
    }

    public string GetText(string code)
    {
        return textData.GetText(code);
    }

    public string GetFormat(string code, params object[] args)
    {
        return textData.GetFormat(code, args);
    }

    public string this[string key]
    {
        get { return GetText(key); }
    }
}
