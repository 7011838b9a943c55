using UnityEngine;

namespace Privador.AI
{
	/// <summary>
	/// The enemy faces the player and, within combat range, fires the attack trigger every
	/// shootDelay seconds (the attack clip's events throw or shoot); after noOfBullets shots it goes
	/// back to Crouch. Out of range it walks toward the player.
	/// </summary>
	public class Combat : FSMState
	{
		EnemyAI _ai;
		AIController _controller;
		NavMeshAgent _agent;
		float _timer;
		int _shots;

		public Combat(EnemyAI ai)
		{
			_ai = ai;
			_controller = _ai.GetComponent<AIController>();
			_agent = _ai.GetComponent<NavMeshAgent>();
			stateID = (uint)AIStates.Combat;
		}

		public override void DoBeforeEntering()
		{
			base.DoBeforeEntering();
			if (!SingleTon<EnemyManager>.Instance.m_EnemiesInAttackState.Contains(_ai))
			{
				SingleTon<EnemyManager>.Instance.m_EnemiesInAttackState.Add(_ai);
			}
			_ai.animator.SetBool(_ai.animParams.isInCombatBool, true);
			_shots = 0;
			_timer = 0f;
		}

		public override void UpdateState()
		{
			Vector3 toPlayer = _ai.player.transform.position - _ai.transform.position;

			if (toPlayer.magnitude > _ai.combatProps.comabtAreaRange)
			{
				_agent.speed = _ai.combatProps.combatMoveSpeed;
				_agent.SetDestination(_ai.player.transform.position);
				_controller.Move(_agent.desiredVelocity, 1f);
				return;
			}

			_agent.Stop();
			_controller.RotateTowards(toPlayer);

			// Each shot comes shootDelay after the last; the last one also gets that long to play
			// before the enemy crouches again.
			_timer += Time.deltaTime;
			if (_timer >= _ai.combatProps.shootDelay)
			{
				_timer = 0f;
				if (_shots >= _ai.combatProps.noOfBullets)
				{
					_ai.GoToState(AIStates.Crouch);
					return;
				}
				_ai.animator.SetTrigger(_ai.animParams.attackTrigger);
				_shots++;
			}
		}

		public override void DoBeforeLeaving()
		{
			base.DoBeforeLeaving();
			SingleTon<EnemyManager>.Instance.m_EnemiesInAttackState.Remove(_ai);
			_ai.animator.SetBool(_ai.animParams.isInCombatBool, false);
		}
	}
}
