/*
 * Keeps the player crouched behind cover for up to five seconds before returning to the normal
 * state; a successful quick-time input cuts this short and moves to the shoot state.
 */
using UnityEngine;
using Privador;

public class Player_UnderCover : FSMState
{
	GameObject _owner;
	float _stateTimer;
	
	public Player_UnderCover(Player_States stateIdEnum, GameObject owner)
	{
		stateID = (uint)stateIdEnum;
		_owner = owner;
	}

	public override void DoBeforeEntering ()
	{
		base.DoBeforeEntering ();
		_owner.GetComponent<Player>().m_Model.gameObject.GetComponent<Animator>().SetBool("InCrouch",true);
		_stateTimer = 0;
	}
	
	public override void UpdateState ()
	{
		_stateTimer += Time.deltaTime;
		
		if(_stateTimer >= 5.0f)
		{
			_owner.GetComponent<Player>().GetPlayerStateMachine().ChangeState((uint)Player_States.STATE_NORMAL);
		}
	}
	
	public override void DoBeforeLeaving ()
	{
		base.DoBeforeLeaving ();
		// Clearing the crouch flag here covers every way out of the state, whether by timeout or
		// by input.
		_owner.GetComponent<Player>().m_Model.gameObject.GetComponent<Animator>().SetBool("InCrouch",false);
	}
	
	public override void ProcessInput (InputData data)
	{
		base.ProcessInput (data);
		
		switch (data) 
		{
		case InputData.QT_Success:
			_owner.GetComponent<Player>().GetPlayerStateMachine().ChangeState((uint)Player_States.STATE_SHOOT);
			break;
		}
	}
}
