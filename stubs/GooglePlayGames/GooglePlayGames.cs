// Stand-in for the Google Play Games plugin (GooglePlayGames, GooglePlayGames.BasicApi): configuration and activation are logged no-ops that leave Social's local platform in place.
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform
    {
        static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

        public static bool DebugLogEnabled { get; set; }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) => Engine.Write("[gpgs] InitializeInstance");

        public static PlayGamesPlatform Activate()
        {
            Engine.Write("[gpgs] Activate: Social's local platform stays");
            return instance;
        }
    }
}
