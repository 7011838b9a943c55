/*
 * Drives wave progression. Start and StartNextAIWave run StartNextWave, which bumps the wave
 * number, activates only the setup at PlayerCoverPointIndex, and hands EnemyWave that wave's enemy
 * counts plus shuffled subsets of the setup's spawn and cover points. Update polls EnemyWave every
 * frame. Once its wave is cleared and the elephant and arrow powerups are done, it waits a delay,
 * switches the player to TakeOutSword and resets the spawner. It also keeps kill and coin totals
 * for the HUD and starts powerups on the active setup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelManager : SingleTon<LevelManager> 
{
	public int NoOfKills {get; private set;}
	public int NoOfCoins {get; private set;}
	public int PlayerCoverPointIndex {get; set;}
	public List<CoverPoint> ActiveCoverPoints {get; private set;}
	
	public int currentWaveNo = 0;
	public List<Transform> setups = new List<Transform>();
	/// <summary>
	/// Archer count for the current wave; grows by 4 per wave after the first.
	/// </summary>
	int firstTypeOfAICount = 6;
	/// <summary>
	/// ArmoredArcher count; stays 0 until wave 5, then grows by 2 per wave.
	/// </summary>
	int secondTypeOfAICount = 0;
	int noOfSpawnPoints = 2;
	int noOfCoverPoints = 2;
	TextMesh _waveNo;
	
	bool _startWaveCalled = false;
	bool _isFirstTimeLaunch = false;
	
	Privador.PlayerHealth _playerHealth;
	bool _revivePopupShown = false;
	/// <summary>
	/// Seconds accumulated while the cleared condition holds; reset only when the sword state is
	/// entered.
	/// </summary>
	float _tsWaveCleared;
	
	void Start () 
	{
		_waveNo = GlobalHelper.FindChildGameObject(transform, "WaveNo", true).GetComponent<TextMesh>();
		_isFirstTimeLaunch = true;	
		_playerHealth = GameObject.FindGameObjectWithTag("Player").GetComponent<Privador.PlayerHealth>();
		StartCoroutine("StartNextWave");
	}
	
	void Update() 
	{	
		CheckPlayer();
		
		if(SingleTon<Privador.AI.EnemyWave>.Instance != null && SingleTon<Privador.AI.EnemyWave>.Instance.IsWaveCleared())
		{
			SingleTon<Privador.GameManager>.Instance.GetHUD().GetComponent<HUDManager>().DisablePowerUpIcons();
			
			if(SingleTon<ElephantWave>.Instance.IsWaveCleared() && SingleTon<RainOfArrows>.Instance.IsROAComplete())
			{
				StartSwordCombat(2f);
			}
		}
	}
	
	void StartSwordCombat(float delay)
	{
		// Accumulates only on frames when Update calls it. With delay 2, the switch comes about 2
		// s after the cleared condition first holds.
		_tsWaveCleared += Time.deltaTime;
		if(_tsWaveCleared > delay)
		{
			Privador.Player player = SingleTon<Privador.GameManager>.Instance.GetPlayer().GetComponent<Privador.Player>();
			if(player != null && player.GetPlayerStateMachine() != null)
			{
				uint s = player.GetPlayerStateMachine().StateID;
				// Switches to TakeOutSword only from states other than TakeOutSword, SwordCombat and
				// Shoot, so this fires once per cleared wave.
				if( (s != (uint)Player_States.TakeOutSword) 
						&& (s != (uint)Player_States.SwordCombat) 
						&& (s != (uint)Player_States.Shoot)
				  )
				{
					player.GetPlayerStateMachine().ChangeState((uint)Player_States.TakeOutSword);
					SingleTon<Privador.AI.EnemyWave>.Instance.ResetSpawner();
					_tsWaveCleared = 0f;
				}
			}
		}
	}
	
	void CheckPlayer()
	{
	}

	void OnGUI()
	{
	}
	
	public void StartNextAIWave(int playerCoverPointIndex)
	{
		// Must be set before StartNextWave runs, because setup activation and every point lookup
		// index setups with it.
		PlayerCoverPointIndex = playerCoverPointIndex;
		StartCoroutine("StartNextWave");
	}
	
	IEnumerator StartNextWave()
	{	
		SingleTon<Privador.LBManager>.Instance.PostToLeaderBoards( SingleTon<SaveManager>.Instance.GetInt ("TotalCoins") );
		
		currentWaveNo++;
		InitWaveSetup();
		
		List<Privador.AI.EnemyWave.AI> enemies = GetNextWaveAIs();
		List<Transform> spawnPoints = GetSpawnPoints();
		List<CoverPoint> coverPoints = GetCoverPoints();
		
		SingleTon<Privador.AI.EnemyWave>.Instance.SetupNewWave(enemies, spawnPoints, coverPoints);
		_startWaveCalled = false;
		yield return null;
	}
	
	void InitWaveSetup()
	{
		foreach(Transform tr in setups)
		{
			if(setups.IndexOf(tr) == PlayerCoverPointIndex)
			{
				tr.gameObject.SetActive(true);
			}
			else
			{
				tr.gameObject.SetActive(false);
			}
		}
	}
	
	List<Privador.AI.EnemyWave.AI> GetNextWaveAIs()
	{
		List<Privador.AI.EnemyWave.AI> ais = new List<Privador.AI.EnemyWave.AI>();
		
		if(currentWaveNo==1)
		{
			Privador.AI.EnemyWave.AI ai_1 = new Privador.AI.EnemyWave.AI(Privador.AI.AITypes.Archer, firstTypeOfAICount);
			Privador.AI.EnemyWave.AI ai_2 = new Privador.AI.EnemyWave.AI(Privador.AI.AITypes.ArmoredArcher, secondTypeOfAICount);
			ais.Add(ai_1);
			ais.Add(ai_2);
		}
		else
		{
			// Wave 2 gets 10 archers, wave 3 gets 14, and so on.
			firstTypeOfAICount+=4;
			Privador.AI.EnemyWave.AI ai_1 = new Privador.AI.EnemyWave.AI(Privador.AI.AITypes.Archer, firstTypeOfAICount);
			ais.Add(ai_1);
			
			// Armored archers appear from wave 5: 2 in wave 5, 4 in wave 6. Waves 2 to 4 have no
			// ArmoredArcher entry, and wave 1 lists one with count 0.
			if(currentWaveNo>4)
			{
				secondTypeOfAICount+=2;
				Privador.AI.EnemyWave.AI ai_2 = new Privador.AI.EnemyWave.AI(Privador.AI.AITypes.ArmoredArcher, secondTypeOfAICount);
				ais.Add(ai_2);
			}
		}
		return ais;
	}
	
	
	List<Transform> GetSpawnPoints()
	{
		// Returns null when the chosen setup is missing or inactive; InitWaveSetup, which runs
		// first, is what activates it.
		if(setups[PlayerCoverPointIndex]==null || !setups[PlayerCoverPointIndex].gameObject.activeSelf)
		{
			Debug.LogError("Current setup is not enabled OR there is something wrong", this);
			return null;
		}
		
		List<Transform> spawnPoints = new List<Transform>();
		List<SpawnPoint> currentEnemySpawnPoints = new List<SpawnPoint>(setups[PlayerCoverPointIndex].GetComponentsInChildren<SpawnPoint>());
		GlobalHelper.Shuffle<SpawnPoint>(currentEnemySpawnPoints);
		
		// Adds one spawn point on waves 4, 7, 10 and so on: 2 at first, 3 from wave 4, capped at 4
		// from wave 7. The setup needs at least that many SpawnPoint children for the loop below.
		if(currentWaveNo!=1 && (currentWaveNo-1)%3==0)
		{
			noOfSpawnPoints++;
		}
		
		if(noOfSpawnPoints>4)
		{
			noOfSpawnPoints = 4;
		}
		
		for(int i=0; i<noOfSpawnPoints; i++)
		{
			spawnPoints.Add(currentEnemySpawnPoints[i].transform);
		}
		
		return spawnPoints;
	}
	
	List<CoverPoint> GetCoverPoints()
	{
		if(setups[PlayerCoverPointIndex]==null || !setups[PlayerCoverPointIndex].gameObject.activeSelf)
		{
			Debug.LogError("Current setup is not enabled there is something wrong", this);
			return null;
		}
		
		List<CoverPoint> coverPoints = new List<CoverPoint>();
		List<CoverPoint> currentEnemyCoverPoints = new List<CoverPoint>(setups[PlayerCoverPointIndex].GetComponentsInChildren<CoverPoint>());
		GlobalHelper.Shuffle<CoverPoint>(currentEnemyCoverPoints);
		
		// Adds one cover point on odd waves from 3: 3 at wave 3, 4 at wave 5, capped at 6 from
		// wave 9. The setup needs at least that many CoverPoint children.
		if(currentWaveNo!=1 && (currentWaveNo-1)%2==0)
		{
			noOfCoverPoints++;
		}
		
		if(noOfCoverPoints>6)
		{
			noOfCoverPoints = 6;
		}
		
		for(int i=0; i<noOfCoverPoints; i++)
		{
			coverPoints.Add(currentEnemyCoverPoints[i]);
		}
		
		// ActiveCoverPoints keeps this wave's chosen subset, while GetCurrentWaveCoverPoints
		// returns every CoverPoint in the setup.
		ActiveCoverPoints = coverPoints;
		return coverPoints;
	}
	
	IEnumerator ShowWaveNumber()
	{
		_waveNo.gameObject.SetActive(true);
		Vector3 originalScale = _waveNo.transform.localScale;
		Vector3 toScale = new Vector3(0.3f, 0.3f, 0.3f);
		_waveNo.text+=  currentWaveNo;
		
		float t=0;
		float rate = 2f;
		while(t<1)
		{
			t+=Time.deltaTime*rate;
			_waveNo.transform.localScale = Vector3.Lerp(originalScale, toScale, t);
			yield return null;
		}
		yield return new WaitForSeconds(1f);
		_waveNo.transform.localScale = Vector3.zero;
		_waveNo.gameObject.SetActive(false);
		_waveNo.text = "Wave ";
	}
	
	public void UpdateKills(int no)
	{
		NoOfKills += no;
		HUDManager.Instance.UpdateKillsDisplay(NoOfKills);
	}
	
	public void UpdateCoins(int coins)
	{
		// Rebuilt from the saved total on each call, so NoOfCoins is the saved TotalCoins plus
		// this call's coins, not a running sum. The sum is not written back here.
		NoOfCoins = SingleTon<SaveManager>.Instance.GetInt("TotalCoins");
		NoOfCoins += coins;
		HUDManager.Instance.UpdateCoinsDisplay(NoOfCoins);
	}
	
	public void RevivePlayer()
	{
		_revivePopupShown = false;
		_playerHealth.Revive();
	}
	
	public void DeployElephantWave()
	{
		List<ElephantSpawnPoint> eSpawnPoints = new List<ElephantSpawnPoint>(setups[PlayerCoverPointIndex].GetComponentsInChildren<ElephantSpawnPoint>());
		SingleTon<ElephantWave>.Instance.StartWave(eSpawnPoints);
	}
	
	public void DeployRainOfArrows()
	{
		SingleTon<RainOfArrows>.Instance.ActivateROA();
	}
	
	public List<CoverPoint> GetCurrentWaveCoverPoints()
	{
		return new List<CoverPoint>(setups[PlayerCoverPointIndex].GetComponentsInChildren<CoverPoint>());
	}
}
