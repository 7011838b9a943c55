/*
 * Idle state of the player's state machine. R switches to TakeOutSword; Shoot or TakeCover input
 * switches to those states. Y jumps ahead: it moves the player to the point linked from the
 * current cover point and deals 1000 damage to every AI in the enemy list. It then starts the AI
 * wave numbered by the last character of that point's name.
 */
using UnityEngine;

public class Player_Idle : FSMState 
{
	GameObject _owner;
	
	public Player_Idle(Player_States stateIdEnum, GameObject owner)
	{ 
		stateID = (uint)stateIdEnum;
		_owner = owner; 
	}

	public override void DoBeforeEntering ()
	{ 
		base.DoBeforeEntering ();
	}
	
	public override void UpdateState()
	{
        if (Input.GetKeyDown(KeyCode.R))
        {
			_owner.GetComponent<Privador.Player>().GetPlayerStateMachine().ChangeState((uint)Player_States.TakeOutSword);
        }

        if (Input.GetKeyDown(KeyCode.Y))
        {
            SkipTheLevel();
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
                _owner.GetComponent<Privador.Player>().GetPlayerStateMachine().ChangeState((uint)Player_States.Shoot);
			break;
		case InputData.TakeCover:
                _owner.GetComponent<Privador.Player>().GetPlayerStateMachine().ChangeState((uint)Player_States.Cover);
			break;
		}
	}

    void SkipTheLevel()
    {
        // Needs CurrCoverPt to be set, which Player.Start does only within 0.5 units of a tagged
        // point. That object must carry a PlayerCoverPt.
        Transform cPt = _owner.GetComponent<Privador.Player>().CurrCoverPt.GetComponent<PlayerCoverPt>().m_NextCoverPoint;
        if (_owner.GetComponent<Privador.Player>().CurrCoverPt.GetComponent<PlayerCoverPt>().m_NextProxyPoint != null)
        {
            cPt = _owner.GetComponent<Privador.Player>().CurrCoverPt.GetComponent<PlayerCoverPt>().m_NextProxyPoint;
        }

        _owner.transform.position = cPt.position;
        _owner.transform.rotation = cPt.rotation;

        foreach (EnemyAI ai in SingleTon<EnemyManager>.Instance.m_TotalAIs)
        {
            ai.DoDamage(1000);
        }

        string cover = cPt.name;
        // Takes only the last character. For a name ending in "3", stage 3 starts; a non-digit
        // makes TryParse fail and stageNum 0.
        string strStageNum = cover.Substring(cover.Length - 1);
        int stageNum;
        int.TryParse(strStageNum, out stageNum);
        SingleTon<LevelManager>.Instance.StartNextAIWave(stageNum);
        // Making the destination the current point lets the next skip continue from it.
        _owner.GetComponent<Privador.Player>().CurrCoverPt = cPt;
        _owner.GetComponent<Privador.Player>().m_Model.gameObject.GetComponent<Animator>().SetTrigger("Idle");
    }
}
