// A plain stand-in of the Google Play Games plug-in (sign-in service) for running the game's scripts on .NET;
// not the real plug-in. Activate only logs: Social stays the default platform.
namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static void Activate() => UnityEngine.Debug.Log("PlayGamesPlatform.Activate (stand-in)");
    }
}

// LBManager imports this namespace and uses nothing from it; a namespace needs a type to exist.
namespace GooglePlayGames.BasicApi
{
    public static class BasicApiNamespace { }
}
