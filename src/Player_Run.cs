/*
 * Moves the player from its current cover to the next one as a timed sequence stepped by
 * _runProgressor. It waits for the bow animation, runs, fades the camera to black, teleports to
 * the next cover or proxy point and starts that point's AI wave. It then fades back in and returns
 * to the normal state. DoBeforeEntering resets the step and the timer, so every entry restarts the
 * sequence from the first step.
 */
using UnityEngine;
using Privador;

public class Player_Run : FSMState
{
	GameObject _owner;
	int _runProgressor = 0;
	float _stateTimer;
	
	public Player_Run(Player_States stateIdEnum, GameObject owner)
	{
		stateID = (uint)stateIdEnum;
		_owner = owner;
	}

	public override void DoBeforeEntering ()
	{
		base.DoBeforeEntering ();
		
		_owner.GetComponent<Player>().m_Model.gameObject.GetComponent<Animator>().SetTrigger("TakeOutBow");
		_owner.GetComponent<Player>().m_Model.GetComponent<Player_Model>().m_HandSword.GetComponent<TrailRenderer>().enabled = false;
		_runProgressor = 0;
		_stateTimer = 0;
		
		GameManager.Instance.GetLevelAudio().GetComponent<LevelAudio>().SwitchToNormalBG();
	}
	
	public override void UpdateState ()
	{
		switch(_runProgressor)
		{
		// Step 0 waits 1.5 s after the bow is drawn before starting the run animation and speed.
		case 0:
			_stateTimer += Time.deltaTime;
			if(_stateTimer > 1.5f)
			{
				_owner.GetComponent<Player>().m_Model.gameObject.GetComponent<Animator>().SetBool("Run",true);
				_owner.GetComponent<Player>().m_MoveSpeed = 5.0f;
				
				_stateTimer = 0;
				_runProgressor++;
			}
			break;
		case 1:
			_stateTimer += Time.deltaTime;
			
			if(_stateTimer > 0.3f)
			{
				_stateTimer = 0;
				_runProgressor++;
				Camera.main.GetComponent<CameraMgr>().CameraFadeOut();
			}
			break;
		
		// Step 2 does nothing until the fade reaches full black, so the teleport is hidden from
		// view.
		case 2:
			if(Camera.main.GetComponent<CameraMgr>().IsCameraFullyBlack())
			{
				_owner.GetComponent<Player>().m_Model.gameObject.GetComponent<Player_Model>().UnHideArrow();
				_owner.GetComponent<Player>().m_Model.gameObject.GetComponent<Animator>().SetBool("Run",false);
				_owner.GetComponent<Player>().m_MoveSpeed = 0.0f;
				
				Transform newPlayerPos = _owner.GetComponent<Player>().CurrCoverPt.GetComponent<PlayerCoverPt>().m_NextCoverPoint;
				
				// When a proxy point is set, it replaces the next cover point as the destination
				// and also becomes CurrCoverPt below.
				if(_owner.GetComponent<Player>().CurrCoverPt.GetComponent<PlayerCoverPt>().m_NextProxyPoint != null)
				{
					newPlayerPos = _owner.GetComponent<Player>().CurrCoverPt.GetComponent<PlayerCoverPt>().m_NextProxyPoint;
				}
				
				_owner.transform.position = newPlayerPos.position;
				_owner.transform.rotation = newPlayerPos.rotation;
				
				string coverPtName = newPlayerPos.name;
				// The wave number is the last character of the destination's name, e.g. "Cover3"
				// gives 3; if that character is not a digit, TryParse leaves waveNo at 0.
				string coverPtNum = coverPtName.Substring(coverPtName.Length - 1);
				
				int waveNo;
				int.TryParse(coverPtNum,out waveNo);
				
				SingleTon<LevelManager>.Instance.StartNextAIWave(waveNo);
				
				_owner.GetComponent<Player>().CurrCoverPt = newPlayerPos;
				_owner.GetComponent<Player>().m_Model.gameObject.GetComponent<Animator>().SetTrigger("Idle");
				GameManager.Instance.GetHUD().GetComponent<HUDManager>().EnablePowerUpIcons();
				
				Camera.main.GetComponent<CameraMgr>().ChangeCameraMode(CameraMode.NormalMode);
				_runProgressor++;
			}
			break;
		case 3:
			_stateTimer += Time.deltaTime;
			
			if(_stateTimer > 0.6f)
			{
				Camera.main.GetComponent<CameraMgr>().CameraFadeIn();
				_owner.GetComponent<Player>().GetPlayerStateMachine().ChangeState((uint)Player_States.STATE_NORMAL);
				_runProgressor++;
				_stateTimer = 0;
			}
			break;
		// Step 4 is a resting step that absorbs any update still arriving after the state change
		// in step 3.
		case 4:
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
	}
}
