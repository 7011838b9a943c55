/*
 * Puts the player into a hit reaction. On entry it restores normal animation speed, picks the hit
 * animation from the player's hit number, plays a hit sound and works out a retreat point. Each
 * update then eases the player toward that point.
 */
using UnityEngine;
using Privador;

public class Player_GetHit : FSMState
{
	GameObject _owner;
	Vector3 _toPos = Vector3.zero;
	
	public Player_GetHit(Player_States stateIdEnum, GameObject owner)
	{
		stateID = (uint)stateIdEnum;
		_owner = owner;
	}

	public override void DoBeforeEntering ()
	{
		base.DoBeforeEntering ();
		
		_owner.GetComponent<Player>().m_Model.GetComponent<Animator>().speed = 1.0f;
		_owner.GetComponent<Player>().m_Model.gameObject.GetComponent<Animator>().SetInteger("GetHitOrDeath",_owner.GetComponent<Player>().GetHitAnimNum);
		
		SingleTon<AudioManager>.Instance.Play(SingleTon<AudioClipContainer>.Instance.PlayerGetHit,_owner.transform);
		
		GameObject swordAI = GameObject.FindGameObjectWithTag("Enemy_Sword");
		
		if(swordAI != null)
		{
			float distToAI = Vector3.Distance(_owner.transform.position,swordAI.transform.position);
			// Moves the player back along its facing until the gap to the sword enemy reaches
			// m_SwordCombatInitDist; e.g. an init distance of 3.5 and a current distance of 2 put
			// the point 1.5 units behind.
			_toPos = _owner.transform.position + (-_owner.transform.forward * (_owner.GetComponent<Player>().m_SwordCombatInitDist - distToAI));
		}
		else
		{
			_toPos = Vector3.zero;
		}
	}
	
	public override void UpdateState ()
	{
		// Zero is the marker set on entry when no sword enemy exists, so the player stays put;
		// Lerp by deltaTime × 10 closes a share of the remaining gap each frame.
		if(_toPos != Vector3.zero)
		{
			_owner.transform.position = Vector3.Lerp(_owner.transform.position,_toPos,Time.deltaTime * 10);
		}
	}
	
	public override void DoBeforeLeaving ()
	{
		base.DoBeforeLeaving ();
	}
	
	public override void ProcessInput (InputData data)
	{
		base.ProcessInput (data);
	}
}
