/*
 * Shoot state. Once the clicked target lies at least 3 units ahead along the player's initial
 * facing, it turns the player toward the target on one frame. It fires the Shoot trigger and sound
 * on a later frame, then returns to Idle once a second has passed. A target less far ahead sends
 * the state straight back to Idle, and a zero target leaves it waiting.
 */
using UnityEngine;

public class Player_Shoot : FSMState 
{
	GameObject	_owner;
	bool		_shotOnce;
    bool        _isDirSet;
    float       _tsShoot;


    public Player_Shoot(Player_States stateIdEnum, GameObject owner)
	{ 
		stateID = (uint)stateIdEnum;
		_owner = owner; 
	}

    /// <summary>
    /// Resetting on every entry lets each visit fire exactly one shot. Re-entering from Shoot also
    /// re-runs this reset.
    /// </summary>
    public override void DoBeforeEntering()
	{
		base.DoBeforeEntering();
		_shotOnce = false;
        _isDirSet = false;
        _tsShoot = 0f;
	}
	
    public override void UpdateState()
    {
        // is anything clicked at ?
        Vector3 targetLoc = _owner.GetComponent<Privador.Player>().m_clickedTargetLoc;
        // Vector3.zero means nothing has been clicked yet (Player starts the field at zero). A
        // click exactly at the origin is treated the same way.
        if (targetLoc != Vector3.zero)
        {
            // Get Facing Direction
            Vector3 targetDir = targetLoc - _owner.transform.position;
            Quaternion newRot = Quaternion.LookRotation(targetDir);
            // m_initialFwdVector comes from transform.forward, a unit vector, so the dot product
            // is the target's distance ahead along the starting facing. For example, a target 5
            // units ahead gives 5 and proceeds; 2 units ahead returns to Idle.
            float fwdDelta = Vector3.Dot(targetDir, _owner.GetComponent<Privador.Player>().m_initialFwdVector);
            if (fwdDelta >= 3f)
            {
                if (_isDirSet)
                {
                    //Any One time Initialization here
                    if (_shotOnce == false)
                    {
                        _owner.GetComponent<Privador.Player>().m_Model.gameObject.GetComponent<Animator>().SetTrigger("Shoot");
                        _shotOnce = true;
                        _tsShoot = 0;
                        // Play shoot sound effect
						SingleTon<AudioManager>.Instance.Play(SingleTon<AudioClipContainer>.Instance.ShootArrow, _owner.transform);
                    }
                }
                else
                {
                    // Set the direction to shoot
                    _owner.transform.rotation = Quaternion.Euler(_owner.transform.rotation.eulerAngles.x,
                        newRot.eulerAngles.y + 30, _owner.transform.rotation.eulerAngles.z);
                    // The shot waits for a later frame, after the turn has been applied.
                    _isDirSet = true;
                }
            }
            else
            {
                // Go back to Idle;
                _owner.GetComponent<Privador.Player>().GetPlayerStateMachine().ChangeState((uint)Player_States.Idle);
            }

            // _tsShoot counts seconds from the shot. At 60 fps, about 61 frames pass before the
            // state returns to Idle.
            if (_shotOnce)
            {
                _tsShoot += Time.deltaTime;
                if (_tsShoot > 1.0f)
                {
                    _owner.GetComponent<Privador.Player>().GetPlayerStateMachine().ChangeState((uint)Player_States.Idle);
                }
            }
        }
    }
	
	public override void DoBeforeLeaving()
	{
		base.DoBeforeLeaving();
	}

	public override void ProcessInput(InputData data)
	{
		base.ProcessInput(data);
		switch (data)
		{
		case InputData.Shoot:
 			// A Shoot input while this state is already current is ignored.
 			break;
		}
	}
}
