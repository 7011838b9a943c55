/*
 * Defines the sword enemy's states, each holding its owner GameObject and reaching EnemyAISword
 * through it. FindPlayer turns the enemy toward the player and hands over to RunToPlayer, which
 * eases the enemy to a stopping point short of the player and then switches to Combat. Combat
 * plays an attack idle and halts movement; Death plays the kill effects, awards kills and coins
 * and destroys the enemy after two seconds. The enum values are cast to uint to serve as state IDs
 * in the machine.
 */
using UnityEngine;

using Privador;

// State ID
public enum SwordAI_States
{
    None,
    FindPlayer,
    RunToPlayer,
    Combat,
    Death
}

/////////////////////////////////////////////////////////////////////////////
/// FindPlayer State:
///
public class SwordAI_FindPlayer : FSMState
{
    GameObject _owner;
    private bool _turnedToPlayer;

    public SwordAI_FindPlayer(SwordAI_States stateIdEnum, GameObject owner)
    {
        stateID = (uint)stateIdEnum;
        _owner = owner;
    }

    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();
    }
    public override void UpdateState()
    {
        // Runs only on this instance's first update; the flag is never cleared, so entering the
        // state again does not turn the enemy again.
        if (!_turnedToPlayer)
        {
            GameObject player = GameManager.Instance.GetPlayer();

            Vector3 toPlayer = player.transform.position - _owner.transform.position;

            Quaternion toRot = Quaternion.LookRotation(toPlayer);

            // Only the yaw from LookRotation is kept, so a height difference to the player does
            // not tilt the enemy.
            _owner.transform.rotation = Quaternion.Euler(_owner.transform.rotation.eulerAngles.x, toRot.eulerAngles.y, 
                                        _owner.transform.rotation.eulerAngles.z);

            _owner.GetComponent<EnemyAISword>().GetEnemyStateMachine().ChangeState((uint)SwordAI_States.RunToPlayer);

            _turnedToPlayer = true;
        }
    }
    public override void DoBeforeLeaving()
    {
        base.DoBeforeLeaving();
    }
    public override void ProcessInput(InputData data)
    {
        base.ProcessInput(data);
    }
}
/////////////////////////////////////////////////////////////////////////////
/// RunToPlayer State:
///
public class SwordAI_RunToPlayer : FSMState
{
    GameObject _owner;
    GameObject _player;
    Vector3 _toPos = Vector3.zero;

    public SwordAI_RunToPlayer(SwordAI_States stateIdEnum, GameObject owner)
    {
        stateID = (uint)stateIdEnum;
        _owner = owner;
    }

    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();

        // Range(1, 100) on ints returns 1 to 99, so values 1 to 49 pick Run and 50 to 99 pick
        // Run2.
        int runType = Random.Range(1, 100);
        if (runType < 50)
        {
            _owner.GetComponent<EnemyAISword>().m_Model.gameObject.GetComponent<Animator>().SetTrigger("Run");
        }
        else
        {
            _owner.GetComponent<EnemyAISword>().m_Model.gameObject.GetComponent<Animator>().SetTrigger("Run2");
        }

        _player = GameManager.Instance.GetPlayer();

        // Since the enemy now faces the player, stepping back along -forward from the player gives
        // a point m_SwordCombatInitDist short of the player on the enemy's side; it is fixed at
        // entry, so later player moves are ignored.
        _toPos = _player.transform.position + -_owner.transform.forward * _player.GetComponent<Player>().m_SwordCombatInitDist;
    }
    public override void UpdateState()
    {
        // Each frame covers a share of the remaining gap, about 11% at 0.016 s per frame, so the
        // approach slows near the target and the 0.2 threshold ends it with a snap.
        _owner.transform.position = Vector3.Lerp(_owner.transform.position, _toPos, Time.deltaTime * 7.0f);

        float dist = Vector3.Distance(_toPos, _owner.transform.position);
        if (dist < 0.2f)
        {
            _owner.transform.position = _toPos;
            _owner.GetComponent<EnemyAISword>().GetEnemyStateMachine().ChangeState((uint)SwordAI_States.Combat);
        }

    }
    public override void DoBeforeLeaving()
    {
        base.DoBeforeLeaving();
    }
    public override void ProcessInput(InputData data)
    {
        base.ProcessInput(data);
    }
}
/////////////////////////////////////////////////////////////////////////////
/// Combat State:
///
public class SwordAI_Combat : FSMState
{
    GameObject _owner;

    public SwordAI_Combat(SwordAI_States stateIdEnum, GameObject owner)
    {
        stateID = (uint)stateIdEnum;
        _owner = owner;
    }

    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();
        _owner.GetComponent<EnemyAISword>().m_Model.gameObject.GetComponent<Animator>().SetTrigger("AttackIdle");
    }
    public override void UpdateState()
    {
        // Speed is zeroed only once the animator has reached the AttackIdle state, so the owner
        // keeps moving forward during the transition.
        if (_owner.GetComponent<EnemyAISword>().m_Model.gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("AttackIdle"))
        {
            _owner.GetComponent<EnemyAISword>().m_MoveSpeed = 0.0f;
        }
    }
    public override void DoBeforeLeaving()
    {
        base.DoBeforeLeaving();
    }
    public override void ProcessInput(InputData data)
    {
        base.ProcessInput(data);
    }
}
/////////////////////////////////////////////////////////////////////////////
/// Death State:
///
public class SwordAI_Death : FSMState
{
    GameObject _owner;
    float _stateTimer = 0.0f;

    public SwordAI_Death(SwordAI_States stateIdEnum, GameObject owner)
    {
        stateID = (uint)stateIdEnum;
        _owner = owner;
    }

    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();
        // Speed is set back to 1 before Killed is triggered, so the death animation plays at
        // normal rate.
        _owner.GetComponent<EnemyAISword>().m_Model.GetComponent<Animator>().speed = 1f;
        _owner.GetComponent<EnemyAISword>().m_MoveSpeed = 0.0f;
        _owner.GetComponent<EnemyAISword>().m_Model.gameObject.GetComponent<Animator>().SetTrigger("Killed");
        // Restarting the timer gives the full two seconds before destruction; the rewards below
        // are granted on each entry: one kill, five coins and one sword kill.
        _stateTimer = 0.0f;

        // Kill Count
        LevelManager.Instance.UpdateKills(1);
        // Coin Count
        LevelManager.Instance.UpdateCoins(5);

        // SFX
        int dieType = Random.Range(1, 10);
        // Range(1, 10) returns 1 to 9: 1 to 4 play Die1 and 5 to 9 play Die2; the sword hit sound
        // plays in both cases.
        if (dieType < 5)
        {
            AudioManager.Instance.Play(AudioClipContainer.Instance.Die1, _owner.transform);
        }
        else
        {
            AudioManager.Instance.Play(AudioClipContainer.Instance.Die2, _owner.transform);
        }
        AudioManager.Instance.Play(AudioClipContainer.Instance.SwordHitBody, _owner.transform);

        // Achievement
        AchievementManager.Instance.UpdateSwordKillCount(1);
    }
    public override void UpdateState()
    {
        _stateTimer += Time.deltaTime;
        // After two seconds in the state the owner is destroyed; nothing here leaves the state
        // first.
        if (_stateTimer >= 2.0f)
        {
            Object.Destroy(_owner);
        }
    }
    public override void DoBeforeLeaving()
    {
        base.DoBeforeLeaving();
    }
    public override void ProcessInput(InputData data)
    {
        base.ProcessInput(data);
    }
}
