using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Privador.AI
{
	/// <summary>
	/// Spawns a wave's enemies one at a time at the spawn points in turn, each sent to a free cover
	/// point; it waits while no cover point is free and while the game is paused or over.
	/// </summary>
	public class EnemyWave : SingleTon<EnemyWave>
	{
		/// <summary>
		/// One entry of a wave: count enemies of a type.
		/// </summary>
		public class AI
		{
			public AITypes type;
			public int count;

			public AI(AITypes type, int count)
			{
				this.type = type;
				this.count = count;
			}
		}

		public float spawnInterval = 1f;

		List<AI> _enemies;
		List<Transform> _spawnPoints;
		List<CoverPoint> _coverPoints;
		int _waveNo;

		List<EnemyAI> _spawned = new List<EnemyAI>();
		bool _isWaveSet;
		bool _isAllSpawned;

		/// <summary>
		/// Forgets the previous wave, shows the wave banner on the HUD and starts spawning.
		/// </summary>
		public void SetupNewWave(List<AI> enemies, List<Transform> spawnPoints, List<CoverPoint> coverPoints)
		{
			StopCoroutine("SpawnWave");
			_enemies = enemies;
			_spawnPoints = spawnPoints;
			_coverPoints = coverPoints;
			_waveNo = SingleTon<LevelManager>.Instance.currentWaveNo;
			_spawned.Clear();
			_isWaveSet = true;
			_isAllSpawned = false;
			StartCoroutine("SpawnWave");
		}

		IEnumerator SpawnWave()
		{
			// One frame later, so the HUD has started even when the first wave is set up from
			// LevelManager.Start.
			yield return null;
			if (HUDManager.Instance != null)
			{
				HUDManager.Instance.StartCoroutine(HUDManager.Instance.ShowWaveNumber(_waveNo));
			}

			int spawnIndex = 0;
			foreach (AI entry in _enemies)
			{
				for (int i = 0; i < entry.count; i++)
				{
					while (IsGameHalted() || GetFreeCoverPoint() == null)
					{
						yield return null;
					}

					Transform spawnPoint = _spawnPoints[spawnIndex % _spawnPoints.Count];
					spawnIndex++;

					GameObject prefab = Resources.Load("AI/" + entry.type) as GameObject;
					GameObject enemyObj = Instantiate(prefab, spawnPoint.position, spawnPoint.rotation) as GameObject;
					EnemyAI enemy = enemyObj.GetComponent<EnemyAI>();
					enemy.spawnPoint = spawnPoint;

					CoverPoint coverPoint = GetFreeCoverPoint();
					coverPoint.AssignedTo = enemy;
					enemy.assosiatedCoverPoint = coverPoint;
					_spawned.Add(enemy);

					yield return new WaitForSeconds(spawnInterval);
				}
			}
			_isAllSpawned = true;
		}

		bool IsGameHalted()
		{
			GameManager.GameState state = SingleTon<GameManager>.Instance.gameState;
			return state == GameManager.GameState.Paused || state == GameManager.GameState.EndGame;
		}

		CoverPoint GetFreeCoverPoint()
		{
			foreach (CoverPoint coverPoint in _coverPoints)
			{
				if (coverPoint.IsFree())
				{
					return coverPoint;
				}
			}
			return null;
		}

		/// <summary>
		/// True once a wave is set up, all its enemies are spawned and each is dead or destroyed.
		/// </summary>
		public bool IsWaveCleared()
		{
			if (!_isWaveSet || !_isAllSpawned)
			{
				return false;
			}
			foreach (EnemyAI enemy in _spawned)
			{
				if (enemy != null && !enemy.IsDead())
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Stops spawning and forgets the wave, so IsWaveCleared is false until the next one.
		/// </summary>
		public void ResetSpawner()
		{
			StopCoroutine("SpawnWave");
			_spawned.Clear();
			_isWaveSet = false;
			_isAllSpawned = false;
		}
	}
}
