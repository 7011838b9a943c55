/*
 * Turns and animates an enemy toward a desired world direction without translating it. Root motion
 * stays off, and only the yaw rotation and the Forward and Turn animator floats are written.
 */
using UnityEngine;

namespace Privador.AI
{
	public class AIController : MonoBehaviour
	{
		public Animator 					_animator;
		public float 						m_IdleTurnSpeed = 180;
		public float 						m_MovingTurnSpeed = 360;

		float 								_forwardAmt;
		float 								_turnAmt;

		EnemyAnimatorHashIDs				_hashIDs;

		void Start()
		{
			_animator = GetComponentInChildren<Animator> ();
			_hashIDs = GameObject.FindObjectOfType<EnemyAnimatorHashIDs> ();
			_animator.applyRootMotion = false;
		}

		public void Move(Vector3 move, float speedMultiplier)
		{
			if(move.magnitude > 1f)                             //if move's magnitude is greater than 1,we normalize the vector
				move.Normalize();

			CalcMovement(move, speedMultiplier);
			ApplyExtraTurnRotation();
			UpdateAnimator();
		}

		public void RotateTowards(Vector3 dir)
		{
			if (dir.magnitude > 1f)
				dir.Normalize();

			Vector3 localDir = transform.InverseTransformDirection (dir);

			// RotateTowards keeps the previous _forwardAmt, so its turn rate and Forward parameter
			// reflect the last Move call.
			_turnAmt = Mathf.Atan2 (localDir.x, localDir.z);

			ApplyExtraTurnRotation ();
			UpdateAnimator ();
		}

		private void CalcMovement(Vector3 move, float speed)
		{
			//covert worldMove to localMove
			Vector3 newMove = transform.InverseTransformDirection (move);

			// Turn is the signed angle in radians from local forward to the move. For example, a
			// move straight to the right gives atan2(1, 0) ≈ 1.571.
			_turnAmt = Mathf.Atan2 (newMove.x, newMove.z);

			//calc forwardForce for Retargetting
			_forwardAmt = newMove.z;

			_forwardAmt *= speed;
		}

		void ApplyExtraTurnRotation()
		{
			
			// Lerp clamps _forwardAmt to 0..1, so the turn rate runs from 180 degrees per second
			// standing to 360 moving. For the right-hand move above, with forward 0, rotation is
			// 180 × 1.571 ≈ 283 degrees per second.
			float turnspeed = Mathf.Lerp(m_IdleTurnSpeed, m_MovingTurnSpeed, _forwardAmt);

			transform.Rotate(0, turnspeed * _turnAmt * Time.deltaTime, 0);
		}

		void UpdateAnimator()
		{
			_animator.applyRootMotion = false;

			_animator.SetFloat (_hashIDs.animatorParams.forwardFloat, _forwardAmt, 0.1f, Time.deltaTime);
			_animator.SetFloat(_hashIDs.animatorParams.turnFloat, _turnAmt, 0.1f, Time.deltaTime);
			_animator.speed = 1f;

		}
	}
}
