/*
 * Moves the player into sword combat. On entry it computes a yaw that faces the next cover point,
 * triggers the sword draw, hides the arrow, spawns a sword enemy at that point and switches the
 * camera and music to combat. Each update turns the player toward that facing and, after one
 * second, changes to the sword combat state.
 */
using UnityEngine;
using Privador;

public class Player_TakeOutSword : FSMState
{
	GameObject _owner;
	float _stateTimer;
	Quaternion _toRot = Quaternion.identity;
	
	public Player_TakeOutSword(Player_States stateIdEnum, GameObject owner)
	{
		stateID = (uint)stateIdEnum;
		_owner = owner;
	}

	public override void DoBeforeEntering ()
	{
		base.DoBeforeEntering ();
		
		Transform playerNewPos = _owner.GetComponent<Player>().CurrCoverPt.GetComponent<PlayerCoverPt>().m_NextCoverPoint;
		Vector3 aimDir = playerNewPos.position - _owner.transform.position;
		Quaternion newPlayerRot = Quaternion.LookRotation(aimDir);
		// Only the yaw comes from the look direction; pitch and roll keep the player's current
		// values, so the player turns without tilting.
		_toRot = Quaternion.Euler(_owner.transform.rotation.eulerAngles.x,newPlayerRot.eulerAngles.y,_owner.transform.rotation.eulerAngles.z);
		
		_owner.GetComponent<Player>().m_Model.gameObject.GetComponent<Animator>().SetTrigger("TakeOutSword");
		_owner.GetComponent<Player>().m_Model.gameObject.GetComponent<Player_Model>().HideArrow();
		
		_stateTimer = 0;
		
		Vector3 posToSpawnAI = _owner.GetComponent<Player>().CurrCoverPt.GetComponent<PlayerCoverPt>().m_NextCoverPoint.position;
		GameObject swordAI = Object.Instantiate(Resources.Load("AI/AI_Sword",typeof(GameObject)),posToSpawnAI,Quaternion.identity)as GameObject;
		
		Camera.main.GetComponent<CameraMgr>().ChangeCameraMode(CameraMode.CombatMode);
		GameManager.Instance.GetLevelAudio().GetComponent<LevelAudio>().SwitchToPanicBG();
	}
	
	public override void UpdateState ()
	{
		// Slerp by deltaTime × 10 covers a share of the remaining angle each frame, which eases
		// the turn.
		_owner.transform.rotation = Quaternion.Slerp(_owner.transform.rotation,_toRot,Time.deltaTime * 10);
		
		_stateTimer += Time.deltaTime;
		
		if(_stateTimer >= 1.0f)
		{
			_owner.GetComponent<Player>().GetPlayerStateMachine().ChangeState((uint)Player_States.STATE_SWORD_COMBAT);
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
