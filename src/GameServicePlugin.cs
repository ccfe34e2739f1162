/*
 * Static facade over a Java plugin class for Google Play Games sign-in, leaderboards and
 * achievements. Each method forwards its arguments to the matching static Java method, and
 * IsSignedIn returns the Java boolean.
 */
using UnityEngine;

public static class GameServicePlugin
{
    /// <summary>
    /// The class handle is created once, when the type is first used, and every call shares it.
    /// </summary>
    private static readonly AndroidJavaClass ClassGameServicePlugin =
        new AndroidJavaClass("jp.co.belravio.unity.googleplaygameservice.UnityPlugin");

    public static bool IsSignedIn()
    {
        return ClassGameServicePlugin.CallStatic<bool>("isSignedIn");
    }

    public static void SignIn()
    {
        ClassGameServicePlugin.CallStatic("signIn");
    }

    public static void SignOut()
    {
        ClassGameServicePlugin.CallStatic("signOut");
    }

    public static void ShowLeadersBoards()
    {
        ClassGameServicePlugin.CallStatic("showLeadersBoards");
    }

    /// <summary>
    /// The score goes to Java as an int, as do the values passed by the two achievement methods
    /// below.
    /// </summary>
    public static void SubmitLeaderboards(string leaderBoardsId, int score)
    {
        ClassGameServicePlugin.CallStatic("submitLeaderboards", leaderBoardsId, score);
    }

    public static void ShowAchievements()
    {
        ClassGameServicePlugin.CallStatic("showAchievements");
    }

    public static void UnLockAchievement(string achievementId)
    {
        ClassGameServicePlugin.CallStatic("unLockAchievement", achievementId);
    }

    public static void IncrementAchievement(string achievementId, int score)
    {
        ClassGameServicePlugin.CallStatic("incrementAchievement", achievementId, score);
    }

    public static void SetStepsAchievement(string achievementId, int score)
    {
        ClassGameServicePlugin.CallStatic("setStepsAchievement", achievementId, score);
    }
}
