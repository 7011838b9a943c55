using UnityEngine;

namespace Privador.AI
{
	/// <summary>
	/// At its cover point the enemy crouches facing the player for a random time, then stands and
	/// goes to Combat.
	/// </summary>
	public class Crouch : FSMState
	{
		EnemyAI _ai;
		AIController _controller;
		float _crouchTime;
		float _timer;

		public Crouch(EnemyAI ai)
		{
			_ai = ai;
			_controller = _ai.GetComponent<AIController>();
			stateID = (uint)AIStates.Crouch;
		}

		public override void DoBeforeEntering()
		{
			base.DoBeforeEntering();
			_ai.animator.SetBool(_ai.animParams.crouchBool, true);
			// Integer Range excludes the max, so the variation is 1 or 2.
			_ai.animator.SetInteger(_ai.animParams.crouchVariationInt, Random.Range(1, 3));
			_crouchTime = Random.Range(_ai.crouchProps.minTimeToCrouch, _ai.crouchProps.maxTimeToCrouch);
			_timer = 0f;
		}

		public override void UpdateState()
		{
			_controller.RotateTowards(_ai.player.transform.position - _ai.transform.position);

			_timer += Time.deltaTime;
			if (_timer >= _crouchTime)
			{
				_ai.animator.SetBool(_ai.animParams.crouchBool, false);
				_ai.GoToState(AIStates.Combat);
			}
		}
	}
}
