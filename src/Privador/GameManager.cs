/*
 * Singleton that survives scene loads. It holds the game state with one step of history for pause
 * and resume, loads levels, and caches lookups of tagged scene objects. Player.Update reads
 * gameState and freezes the player's animation while it is Paused or EndGame.
 */
using UnityEngine;

namespace Privador
{
	public class GameManager : SingleTon<GameManager> 
	{ 
		public enum GameState
		{
			NullState = 0,
			Intro,
			Menu,
			Loading,
			InGame,
			Paused,
			EndGame,
			Quitting
		};
		
        GameState _previousState;
        GameObject _player;
        GameObject _HUD;
		GameObject _LevelAudio;
        
		public GameState gameState { get; set; }

		void Awake()
		{
			DoNotDestroyOnLoad = true;
		}
		
		public void SetGameState (GameState state) 
		{
			// Only one earlier state is kept. InGame, then Pause(true) twice, records Paused as
			// the previous state, so Pause(false) leaves the game Paused.
			_previousState = gameState;
			gameState = state;
		}
		
		public void Pause (bool pause)
		{
			if (pause)
			{ 
				SetGameState(GameState.Paused);
			}
			else if (!pause)
			{
				SetGameState(_previousState);
			}
		}

		public void LoadLevel (string levelName)
		{
			SetGameState (GameState.Loading);
			// The state stays Loading until some other code sets it.
			Application.LoadLevel(levelName);
		}

		public void RestartLevel ()
		{
			// Reloads the current scene without changing gameState.
			Application.LoadLevel(Application.loadedLevel);
		}

        public  GameObject GetPlayer()
        {
            // Unity's == treats a destroyed object as null, so after the player is destroyed (for
            // example by a scene load) the next call searches again.
            if (_player != null)
                return _player;
            _player = GameObject.FindGameObjectWithTag(Tags.player);
            return _player;
        }
		
		public  GameObject GetLevelAudio()
		{
			if (_LevelAudio != null)
			{
				return _LevelAudio;
			}
			_LevelAudio = GameObject.FindGameObjectWithTag (Tags.LevelAudio);
			return _LevelAudio;
		}
        public GameObject GetHUD()
        {
            if (_HUD != null)
                return _HUD;
            _HUD = GameObject.FindGameObjectWithTag(Tags.HUD);
            return _HUD;
        }
		
        void OnApplicationQuit()
        {
            SetGameState(GameState.Quitting);
        }
	}
}
