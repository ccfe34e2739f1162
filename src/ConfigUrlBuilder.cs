/// <summary>
/// 広告サーバーのコンフィグUrl生成担当。
/// </summary>
public static class ConfigUrlBuilder
{
    // ===========================
    // 公開メソッド
    // ===========================
    /// <summary>
    /// Urlを生成する。
    /// </summary>
    /// <returns>Url。</returns>
    public static string Build()
    {
        // The platform and the config name fill the two placeholders of ConfigUrlBase, in that
        // order.
        string platform = RuntimeHelper.IsIOS ? PlatformIOS : PlatformAndroid;
        string config = ConfigName();

        return string.Format(ConfigUrlBase, platform, config);
    }

    /// <summary>
    /// コンフィグ名を生成する。
    /// </summary>
    /// <returns>コンフィグ名。</returns>
    public static string ConfigName()
    {
        // A Japanese-language device gets "default_v3.0", and any other device gets
        // "overseas_v3.0".
        string country = RuntimeHelper.IsJpLanguage ? "default" : "overseas";
        var version = "v3.0";
        // The same name is what Build puts in the second path segment.
        return string.Format("{0}_{1}", country, version);
    }
    
    // ===========================
    // 非公開フィールド
    // ===========================
    /// <summary>
    /// プラットフォーム：iOS
    /// </summary>
    private const string PlatformIOS = "ios";

    /// <summary>
    /// プラットフォーム：Android
    /// </summary>
    private const string PlatformAndroid = "android";
    
    /// <summary>
    /// コンフィグUrl。
    /// </summary>
    private static readonly string ConfigUrlBase = "https://adconfig.example/adswitcher/com.example.fill/{0}/{1}/adswitcher.json";
    
}
