using UnityEngine;

public class RuntimeHelper
{
    public static bool IsIOS
    {
        get
        {
            #if UNITY_IOS
            return true;
            #else
            return false;
            #endif
        }
    }

    public static bool IsAndroid
    {
        get
        {
            #if UNITY_ANDROID
            return true;
            #else
            return false;
            #endif
        }
    }

    public static bool IsJpLanguage
    {
        get { return Application.systemLanguage == SystemLanguage.Japanese; }
    }
}
