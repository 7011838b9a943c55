/*
 * Precomputes animator hashes once in Awake. EnemyAI and AIController find this object in their
 * Start, and Unity runs Awake on scene objects before any Start, so they read filled values.
 */
using UnityEngine;

namespace Privador.AI
{
    public class EnemyAnimatorHashIDs : MonoBehaviour
    {
		/// <summary>
		/// State hashes use the "Layer.State" full-path form. That is the form
		/// EnemyAI.GetCurrentAnimState returns through nameHash, and GetHit compares that result
		/// against getHit.
		/// </summary>
		[System.Serializable]
        public class AnimatorStates
        {
            public int locoMotionState;
            public int crouchState;
            public int crouchIdle1;
            public int crouchIdle2;
            public int crouchToGetUp;
            /// <summary>
            /// combatIdle and shootArrow are not set in Awake, so they keep their serialized
            /// values.
            /// </summary>
            public int combatIdle;
            public int shootArrow;
            public int getHit;
        }

        [System.Serializable]
        public class AnimatorParameters
        {
            public int turnFloat;
            public int forwardFloat;
            public int deathTypeFloat;
            public int crouchBool;
            public int crouchVariationInt;
            public int attackTrigger;
            public int getHitFloat;
            public int isInCombatBool;
        }

        public AnimatorStates animatorStates;
        public AnimatorParameters animatorParams;

        void Awake()
        {
            animatorStates.locoMotionState = Animator.StringToHash("AIAnimStates.LocoMotion");
            animatorStates.crouchState = Animator.StringToHash("Crouch.Crouch");
            animatorStates.crouchIdle1 = Animator.StringToHash("Crouch.CrouchIdle1");
            animatorStates.crouchIdle2 = Animator.StringToHash("Crouch.CrouchIdle2");
            animatorStates.crouchToGetUp = Animator.StringToHash("Crouch.GetUp");
            animatorStates.getHit = Animator.StringToHash("AIAnimStates.GetHit");

            // Parameter hashes use bare parameter names, so Chase's SetFloat("Forward", 0) and
            // SetFloat with forwardFloat address the same parameter.
            animatorParams.turnFloat = Animator.StringToHash("Turn");
            animatorParams.forwardFloat = Animator.StringToHash("Forward");
            animatorParams.deathTypeFloat = Animator.StringToHash("DeathType");
            animatorParams.crouchBool = Animator.StringToHash("Crouch");
            animatorParams.crouchVariationInt = Animator.StringToHash("CrouchVariation");
            animatorParams.attackTrigger = Animator.StringToHash("Attack");
            animatorParams.getHitFloat = Animator.StringToHash("GetHit");
            animatorParams.isInCombatBool = Animator.StringToHash("IsInCombat");
        }
    }
}
