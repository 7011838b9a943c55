/*
 * Runs the player's quick-time sword duel as a step machine held in _combatProgressor. It waits
 * for a sword enemy to reach its combat state, starts both attack animations, slows them to 0.03
 * speed and spawns on-screen buttons. Once every button has been hit it kills the enemy and spawns
 * the next one, until the quota is met and the player is sent to the run state. QTButton reports
 * hits and timeouts through ProcessInput, which counts successes or, on failure, restores the
 * enemy's speed, deals damage and clears the pending buttons. _isComboComplete lets a re-entry
 * resume the current duel instead of starting a new round.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Privador;

public class Player_SwordCombat : FSMState
{
	GameObject _owner;
	int _combatProgressor;
	
	/// <summary>
	/// Holds placed button positions keyed 0, 1, 2… in insertion order, so index i in one
	/// dictionary matches index i in the other.
	/// </summary>
	Dictionary<int,int> _xPosDict = new Dictionary<int,int>();
	Dictionary<int,int> _yPosDict = new Dictionary<int,int>();
	
	GameObject _swordEnemyAI = null;
	int _numOfAIToKill = 2;
	int _numOfInputs = 2;
	int _numOfCorrectInput = 0;
	float _stateTimer = 0;
	
	bool _isComboComplete = true;
	int _playerAttackAnimNum = 1;
	
	int _numOfButtonsSpawned = 0;
	
	string _playerAttackAnimToPlay = string.Empty;
	string _enemyAttackAnimToPlay = string.Empty;
	
	public Player_SwordCombat(Player_States stateIdEnum, GameObject owner)
	{
		stateID = (uint)stateIdEnum;
		_owner = owner;
	}

	public override void DoBeforeEntering ()
	{
		base.DoBeforeEntering ();
		
		_combatProgressor = 0;

		_xPosDict.Clear();
		_yPosDict.Clear();

		_numOfCorrectInput = 0;
		
		_swordEnemyAI = GameObject.FindGameObjectWithTag("Enemy_Sword");
		
		// A fresh round sets the enemy count from the wave: wave 5 gives 5/3+3 = 4, wave 9 gives
		// 6, and anything higher is capped at 6.
		if(_isComboComplete)
		{
			_numOfAIToKill = SingleTon<LevelManager>.Instance.currentWaveNo / 3 + 3;
			if(_numOfAIToKill > 6)
				_numOfAIToKill = 6;
			
			_numOfInputs = 2;
			_numOfButtonsSpawned = 0;
			
			FindTheAttackAnims();
		}
		else
		{
			// Re-entering mid-duel keeps the kill count, the input count and the chosen
			// animations, and goes straight to waiting for the enemy's combat state.
			_combatProgressor = 2;
		}
	}
	
	public override void UpdateState ()
	{
		switch(_combatProgressor)
		{
		case 0:
			if(_numOfAIToKill > 0)
			{
				_stateTimer = 0;
				_combatProgressor++;
			}
			else
			{
				_owner.GetComponent<Player>().GetPlayerStateMachine().ChangeState((uint)Player_States.STATE_RUN);
			}
			break;
		case 1:
			_combatProgressor++;
			break;
		case 2:
			if(_swordEnemyAI != null)
			{
				if(_swordEnemyAI.GetComponent<EnemyAISword>().GetEnemyStateMachine().StateID == (uint)SwordAI_States.Combat)
				{
					_owner.GetComponent<Player>().m_Model.GetComponent<Player_Model>().m_HandSword.GetComponent<TrailRenderer>().enabled = false;
					_swordEnemyAI.GetComponent<EnemyAISword>().m_Model.GetComponent<SwordAI_Model>().m_Sword.GetComponent<TrailRenderer>().enabled = false;
					
					_owner.GetComponent<Player>().m_Model.gameObject.GetComponent<Animator>().SetTrigger(_playerAttackAnimToPlay);
					_swordEnemyAI.GetComponent<EnemyAISword>().m_Model.GetComponent<Animator>().SetTrigger(_enemyAttackAnimToPlay);
					
					_stateTimer = 0;
					_combatProgressor++;
					_isComboComplete = false;
					
					// The player's attack cycles 1, 2, 3, 1…; the animation names are already
					// built by now, so the new number takes effect at the next FindTheAttackAnims
					// call.
					_playerAttackAnimNum ++;
					
					if(_playerAttackAnimNum > 3)
						_playerAttackAnimNum = 1;
					
				}
			}
			else
			{
				_swordEnemyAI = GameObject.FindGameObjectWithTag("Enemy_Sword");
			}
			break;
		case 3:
			
			_stateTimer += Time.deltaTime;
			
			if(_stateTimer > 0.1f)
			{
				_owner.GetComponent<Player>().m_Model.GetComponent<Animator>().speed = 0.03f;
				_swordEnemyAI.GetComponent<EnemyAISword>().m_Model.GetComponent<Animator>().speed = 0.03f;
				
				_stateTimer = 0.0f;
				_numOfButtonsSpawned = 0;
				_combatProgressor++;
			}
			
			break;

		case 4:
			_stateTimer += Time.deltaTime;
			
			if(_stateTimer > 0.35f)
			{
				// Spawns one button every 0.35 s until _numOfInputs buttons are out; e.g. 3 inputs
				// take about 1.05 s.
				SpawnButton();
				_numOfButtonsSpawned++;
				_stateTimer = 0.0f;
				
				if(_numOfButtonsSpawned == _numOfInputs)
				{
					_combatProgressor++;
				}
			}
			
			break;
		
		case 5:
			if(_numOfCorrectInput == _numOfInputs)
			{
				_numOfCorrectInput = 0;
				
				_swordEnemyAI.GetComponent<EnemyAISword>().m_Model.GetComponent<SwordAI_Model>().StopTranslation();
				
				_owner.GetComponent<Player>().m_Model.GetComponent<Animator>().speed = 1.0f;
				_swordEnemyAI.GetComponent<EnemyAISword>().GetEnemyStateMachine().ChangeState((uint)SwordAI_States.Death);
				_owner.GetComponent<Player>().m_Model.GetComponent<Player_Model>().m_HandSword.GetComponent<TrailRenderer>().enabled = true;
				_xPosDict.Clear();
				_yPosDict.Clear();
				_swordEnemyAI = null;
				
				_numOfAIToKill--;
				// Each kill adds one required input for the next enemy: 2, 3, 4, 5, then it stays
				// at 5.
				_numOfInputs++;
				if(_numOfInputs > 5)
					_numOfInputs = 5;
				
				_isComboComplete = true;
				_stateTimer = 0;
				FindTheAttackAnims();
				
				_combatProgressor++;
			}
			
			break;
		case 6:
			if(_numOfAIToKill > 0)
			{
				Vector3 posToSpawnAI = _owner.GetComponent<Player>().CurrCoverPt.GetComponent<PlayerCoverPt>().m_NextCoverPoint.position;
				_swordEnemyAI = Object.Instantiate(Resources.Load("AI/AI_Sword",typeof(GameObject)),posToSpawnAI,Quaternion.identity)as GameObject;
			}
			
			// Back at step 0 the round ends if the quota is used up; otherwise step 2 waits for
			// the newly spawned enemy.
			_combatProgressor = 0;
			_stateTimer = 0;
			
			break;
		}
	}
	
	public override void DoBeforeLeaving ()
	{
		base.DoBeforeLeaving ();
	}
	
	public override void ProcessInput (InputData data)
	{
		base.ProcessInput (data);
		
		switch(data)
		{
		case InputData.QT_Success:
			_numOfCorrectInput++;
			break;
		case InputData.QT_Failed:
			// Failures before step 5 are ignored. From step 5 on, a failure releases the enemy's
			// frozen attack, costs 30 health and removes the remaining buttons so the next attempt
			// starts with none on screen.
			if(_combatProgressor >= 5)
			{
				_swordEnemyAI.GetComponent<EnemyAISword>().m_Model.GetComponent<Animator>().speed = 1.0f;
				_swordEnemyAI.GetComponent<EnemyAISword>().m_Model.GetComponent<SwordAI_Model>().m_Sword.GetComponent<TrailRenderer>().enabled = true;

				_owner.GetComponent<PlayerHealth>().DoDamage(30);
				
				_numOfCorrectInput = 0;
				_xPosDict.Clear();
				_yPosDict.Clear();
				
				GameObject HUD = SingleTon<GameManager>.Instance.GetHUD();
				Button[] buttons = HUD.GetComponentsInChildren<Button>(true);
				
				foreach(Button tButton in buttons)
				{
					if(tButton.name.Contains("QTButton"))
					{
						tButton.GetComponent<QTButton>().DestroyButton();
					}
				}
				
				FindTheAttackAnims();
				
				_owner.GetComponent<Player>().m_Model.gameObject.GetComponent<Player_Model>().StopTranslation();

				Camera.main.GetComponent<CameraShake>().Shake(0.03f,0.3f);
			}
			break;
		}
	}
	
	void SpawnButton()
	{
		int xpos = 0;
		int ypos = 0;
		
		do 
		{
			// Random.Range on ints excludes the upper bound, so x falls in -180..179 and y in
			// -120..119; draws repeat until CheckForCorrectPos accepts one.
			xpos = Random.Range(-180,180);
			ypos = Random.Range(-120,120);
			
		}while(!CheckForCorrectPos(xpos,ypos));
		
		GameObject HUD = SingleTon<GameManager>.Instance.GetHUD();
		
		Button spawnButton = Object.Instantiate(Resources.Load("ButtonPrefab/QTButton",typeof(Button)),
						 Vector3.zero,
						 Quaternion.identity)as Button;
		
		spawnButton.transform.parent = HUD.transform;
		spawnButton.transform.localPosition = new Vector3(xpos,ypos,0);
	}
	
	bool CheckForCorrectPos(int xPos, int yPos)
	{
		// Accepts a position at least 100 units from every button placed since the last clear, and
		// records it as a side effect; the first position after a clear is always accepted.
		if(_xPosDict.Count > 0)
		{
			bool isCorrectPos = true;
			
			for(int i = 0; i < _xPosDict.Count; i++)
			{
				Vector2 placedPos = new Vector2(_xPosDict[i],_yPosDict[i]);
				Vector2 newPos = new Vector2(xPos,yPos);
				
				float dist = Vector2.Distance(placedPos,newPos);
				
				if(dist < 100.0f)
				{
					isCorrectPos = false;
				}
			}
			
			if(isCorrectPos)
			{
				_xPosDict.Add(_xPosDict.Count,xPos);
				_yPosDict.Add(_yPosDict.Count,yPos);
			}
			
			return isCorrectPos;
		}
		else
		{
			_xPosDict.Add(0,xPos);
			_yPosDict.Add(0,yPos);
			
			return true;
		}
		
		
	}
	
	void FindTheAttackAnims()
	{
		
		_playerAttackAnimToPlay =  "SwordAttack" + _playerAttackAnimNum.ToString();
		
		// Random.Range(1,4) picks 1, 2 or 3.
		int enemyAttackNum = Random.Range(1,4);
		_enemyAttackAnimToPlay = "SwordAttack" + enemyAttackNum.ToString();
		
		float time = 0;
		
		switch(_playerAttackAnimToPlay)
		{
		case "SwordAttack1":
			time += 0.99f;
			break;
		case "SwordAttack2":
			time += 0.84f;
			break;
		case "SwordAttack3":
			time += 0.76f;
			break;
		}
		
		switch(_enemyAttackAnimToPlay)
		{
		case "SwordAttack1":
			time += 0.99f;
			break;
		case "SwordAttack2":
			time += 0.84f;
			break;
		case "SwordAttack3":
			time += 0.76f;
			break;
		}
		
		// Sums the two per-attack values and the attack distance; e.g. player attack 1 (0.99) and
		// enemy attack 3 (0.76) give 1.75 + m_SwordCombatAttackDist. Player_GetHit uses this value
		// to compute its retreat point.
		_owner.GetComponent<Player>().m_SwordCombatInitDist = time +_owner.GetComponent<Player>().m_SwordCombatAttackDist ;
	}
}
