using UnityEngine;

public class PlatformDependValue<T>
{
    static bool isIPad;

    static PlatformDependValue()
    {
        isIPad = SystemInfo.deviceModel.Contains("iPad");
    }

    public PlatformDependValue(T iosValue, T androidValue)
    {
        IOSValue = iosValue;
        AndroidValue = androidValue;
    }

    /// <summary>
    /// ipadValue is only stored here; Current never reads it.
    /// </summary>
    public PlatformDependValue(T iosValue, T androidValue, T ipadValue)
    {
        IOSValue = iosValue;
        AndroidValue = androidValue;
        IPadOnlyValue = ipadValue;
    }

    /// <summary>
    /// Returns AndroidValue on every platform, including iOS and iPad.
    /// </summary>
    public T Current
    {
        get
        {
            return AndroidValue;
        }
    }

    public T IOSValue { get; private set; }
    public T AndroidValue { get; private set; }
    public T IPadOnlyValue { get; private set; }
}
