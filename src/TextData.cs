/*
 * Localized strings stored as a serialized list of key entries on an asset. The constants name the
 * keys callers pass, and each constant equals its own name. The language is chosen only when
 * UpdateLanguage runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Japanese and English texts by key. UpdateLanguage picks the language; a key with no entry
/// returns the key itself.
/// </summary>
public class TextData : ScriptableObject
{
    public const string coin_add_title = "coin_add_title";
    public const string coin_add_body = "coin_add_body";
    public const string complete_share_messag = "complete_share_messag";
    public const string fail_movie_hint_by_no_stock = "fail_movie_hint_by_no_stock";
    public const string fail_movie_hint_by_skip = "fail_movie_hint_by_skip";
    public const string ios_push_register_dialog_title = "ios_push_register_dialog_title";
    public const string ios_push_register_dialog_message = "ios_push_register_dialog_message";
    public const string level_locked_dialog_title = "level_locked_dialog_title";
    public const string level_locked_dialog_messsage = "level_locked_dialog_messsage";
    public const string no_coin_dialog_title = "no_coin_dialog_title";
    public const string no_coin_dialog_button_ok = "no_coin_dialog_button_ok";
    public const string no_coin_dialog_button_cancel = "no_coin_dialog_button_cancel";
    public const string purchase_fail_title = "purchase_fail_title";
    public const string purchase_fail_message = "purchase_fail_message";
    public const string purchase_network_error_message = "purchase_network_error_message";
    public const string purchase_user_cancel_message = "purchase_user_cancel_message";
    public const string purchase_item_remove_ads = "purchase_item_remove_ads";
    public const string restore_button_text = "restore_button_text";
    public const string restore_success_title = "restore_success_title";
    public const string restore_success_message = "restore_success_message";
    public const string restore_fail_title = "restore_fail_title";
    public const string restore_fail_message = "restore_fail_message";
    public const string sorry_title = "sorry_title";
    public const string top_share_message = "top_share_message";

    [Serializable]
    public class Entry
    {
        /// <summary>
        /// Texts are looked up by this key; ja and en hold the two translations.
        /// </summary>
        public string key;
        public string ja;
        public string en;
    }

    [SerializeField]
    List<Entry> entries = new List<Entry>();

    /// <summary>
    /// This field isn't serialized and is false by default, so texts are English until
    /// UpdateLanguage is called; a later change of system language needs another call.
    /// </summary>
    bool isJapanese;

    public void UpdateLanguage()
    {
        isJapanese = Application.systemLanguage == SystemLanguage.Japanese;
    }

    public string GetText(string key)
    {
        // This is a linear search by key; with duplicate keys, the first entry wins.
        var entry = entries.Find(e => e.key == key);
        if (entry == null)
        {
            return key;
        }
        // An entry whose text for the chosen language is empty or null returns that value, not the
        // key.
        return isJapanese ? entry.ja : entry.en;
    }

    public string GetFormat(string key, params object[] args)
    {
        // The text is a composite format, e.g. "{0} coins" with 500 gives "500 coins"; braces that
        // are not valid placeholders throw FormatException.
        return string.Format(GetText(key), args);
    }
}
