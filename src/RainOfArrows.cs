/*
 * Runs the rain-of-arrows power-up as a singleton. ActivateROA places the effect above the player
 * and schedules lethal damage to every enemy in EnemyManager's list. Update hides the effect after
 * five unpaused seconds, and IsROAComplete reports whether it has been hidden.
 */
using UnityEngine;
using System.Collections;
using Privador;

public class RainOfArrows : SingleTon<RainOfArrows> 
{
	public GameObject ArrowRainPrefab;
	
	float _tsROAStarter;
	
	GameObject _roaInstance;
	
	Vector3 _position = Vector3.zero;
	Vector3 _rotation = Vector3.zero;
	
	void Start () 
	{
	}
	
	void Awake()
	{
		ArrowRainPrefab = Resources.Load("Powerups/Arrow_fx") as GameObject;
	}
	
	void Update () 
	{
		if(SingleTon<GameManager>.Instance.gameState == GameManager.GameState.Paused ||
		   SingleTon<GameManager>.Instance.gameState == GameManager.GameState.EndGame)
		{
			return;
		}
		
		if(_tsROAStarter < 5.0f)
		{
			_tsROAStarter += Time.deltaTime;
		}
		else if(_roaInstance != null && _roaInstance.activeSelf)
		{
			_roaInstance.SetActive(false);
		}
	}
	
	public void ActivateROA()
	{
		Transform playerTrans = SingleTon<GameManager>.Instance.GetPlayer().transform;
		SingleTon<AudioManager>.Instance.Play(SingleTon<AudioClipContainer>.Instance.RainOfArrows,playerTrans);
		_position = playerTrans.position + playerTrans.up * 8;
		
		_rotation = new Vector3(35,0,playerTrans.rotation.eulerAngles.z);
		
		if(_roaInstance == null)
		{
			_roaInstance = Instantiate(ArrowRainPrefab,_position,Quaternion.Euler(_rotation))as GameObject;
		}
		else
		{
			// A reused effect only gets the new position; its rotation stays as it was set at the
			// first spawn.
			_roaInstance.transform.position = _position;
		}
		
		_tsROAStarter = 0;
		_roaInstance.SetActive(true);
		
		float timeDelaySinceROAActivated = 0.5f;
		
		// Kills are staggered 0.5 s apart, e.g. three enemies die at 0.5, 1.0 and 1.5 s.
		foreach(EnemyAI eAI in SingleTon<EnemyManager>.Instance.m_TotalAIs)
		{
			StartCoroutine(KillAI(timeDelaySinceROAActivated,eAI));
			timeDelaySinceROAActivated += 0.5f;
		}
		
	}
	
	IEnumerator KillAI(float timeDelay, EnemyAI eAI)
	{
		yield return new WaitForSeconds(timeDelay);
		
		eAI.DoDamage(1000);
	}
	
	public bool IsROAComplete()
	{
		// The power-up counts as complete when no effect has ever been spawned, or once the effect
		// is hidden.
		if(_roaInstance != null)
		{
			if(_roaInstance.activeSelf == false)
				return true;
			else
				return false;
		}
		
		return true;
	}
}
