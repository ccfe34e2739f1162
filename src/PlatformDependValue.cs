using UnityEngine;

public class PlatformDependValue<T>
{
    static bool isIPad;

    static PlatformDependValue()
    {
        isIPad = SystemInfo.deviceModel.Contains("iPad");
    }

    public PlatformDependValue(T androidValue, T iosValue)
    {
        IOSValue = iosValue;
        AndroidValue = androidValue;
    }

    /// <summary>
    /// On an iPad Current reads ipadValue in place of iosValue.
    /// </summary>
    public PlatformDependValue(T androidValue, T iosValue, T ipadValue)
    {
        IOSValue = iosValue;
        AndroidValue = androidValue;
        IPadOnlyValue = ipadValue;
    }

    /// <summary>
    /// IOSValue on iOS (IPadOnlyValue on an iPad, where one is given), AndroidValue elsewhere.
    /// </summary>
    public T Current
    {
        get
        {
            #if UNITY_IOS
            return isIPad && IPadOnlyValue != null ? IPadOnlyValue : IOSValue;
            #else
            return AndroidValue;
            #endif
        }
    }

    public T IOSValue { get; private set; }
    public T AndroidValue { get; private set; }
    public T IPadOnlyValue { get; private set; }
}
