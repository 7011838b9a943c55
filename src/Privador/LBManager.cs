/*
 * Wraps Google Play Games sign-in and leaderboard calls through Unity's Social API. Activate makes
 * Play Games the active platform and authenticates, setting m_isActivated only on success.
 * ShowLeaderBoards opens the platform's leaderboard UI, and PostToLeaderBoards reports a score to
 * leaderboardId. OnEnable asks SingleTon to keep the object across scene loads.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
namespace Privador
{
	public class LBManager : SingleTon<LBManager> 
	{	
		private string leaderboardId = "YOUR_LEADERBOARD_ID";

		public bool m_isActivated;

		void OnEnable()
		{
			SingleTon<LBManager>.DoNotDestroyOnLoad = true;
		}
		// Use this for initialization
		void Start () 
        {
			
        }
		
        // Update is called once per frame
        void Update () 
        {
		
        }

		/// <summary>
		/// Authentication finishes in the callback; m_isActivated stays false when sign-in fails.
		/// </summary>
		public void Activate()
		{
			GooglePlayGames.PlayGamesPlatform.Activate();
			
			Social.localUser.Authenticate((bool success) =>     {
				if (success) 
				{
					Debug.Log("You've successfully logged in");
					m_isActivated = true;
				}
				else   
				{
					Debug.Log("Login failed for some reason");
				}  
			});  
		}
		
		public void ShowLeaderBoards()
		{
			Social.ShowLeaderboardUI();
		}
		
		/// <summary>
		/// The score is reported asynchronously; only success is logged.
		/// </summary>
		public void PostToLeaderBoards(long Score)
		{
			Social.ReportScore(Score, leaderboardId, (bool success) => {     if (success) {             Debug.Log("posted");    } else {       }  }); 
		}
	}
}
