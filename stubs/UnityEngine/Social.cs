// A plain stand-in of UnityEngine.Social (sign-in and leaderboards) for running the game's scripts on .NET. There is
// no sign-in service here: sign-in answers false, a reported score is logged and answered false, the board is logged.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        sealed class LocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                Debug.Log("Social.localUser.Authenticate: plain stand-in, no sign-in service here; answering false");
                callback?.Invoke(false);
            }
        }

        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("Social.ReportScore: score " + score + " to board " + board + " (plain stand-in, no leaderboard service here; answering false)");
            callback?.Invoke(false);
        }

        public static void ShowLeaderboardUI() { Debug.Log("Social.ShowLeaderboardUI: plain stand-in, no leaderboard service here"); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser { void Authenticate(Action<bool> callback); }
}
