// Stand-in for the Google Play Games sign-in service: signing in succeeds unless a test refuses it; it keeps the leaderboard it was asked to show.
using System;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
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

    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();
        public static bool DebugLogEnabled;
        // Host side: make sign-in fail; the leaderboard id last shown (null for none).
        public static bool refuseSignIn;
        public static string shownLeaderboard;
        static bool signedIn;

        static PlayGamesPlatform()
        {
            UnityEngine.Engine.OnReset += () => { refuseSignIn = false; shownLeaderboard = null; signedIn = false; };
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { }

        // Makes this the platform behind UnityEngine.Social.
        public static PlayGamesPlatform Activate()
        {
            UnityEngine.Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => this;
        public bool authenticated => signedIn;

        public void Authenticate(Action<bool> callback)
        {
            signedIn = !refuseSignIn;
            callback?.Invoke(signedIn);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback?.Invoke(signedIn);
        public void ShowLeaderboardUI(string leaderboardId) => shownLeaderboard = leaderboardId;
    }
}
