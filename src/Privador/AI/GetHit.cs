/*
 * Hit and death reaction state. On entry it plays sounds and stops the nav agent, and each frame
 * it sets a blend value that picks a crouched or standing variant. A living enemy returns to its
 * previous state once the hit animation has ended. A dead one stays in this state while the death
 * animation plays.
 */
using UnityEngine;
using Privador;

namespace Privador.AI
{
    public class GetHit : FSMState
    {
        EnemyAI _ai;
        Animator _animator;
            
        float _timer = 0f;
        
        public GetHit(EnemyAI ai)
        {
            _ai = ai;
            _animator = ai.animator;

            stateID = (uint)AIStates.Gethit;
        }

        public override void DoBeforeEntering()
        {
            if (_ai.Health <= 0)
            {
                int i;
                // Integer Range excludes its upper bound, giving 1 to 9. Values 1–4 play the first
                // death clip (4 in 9) and 5–9 the second (5 in 9).
                i = UnityEngine.Random.Range(1, 10);
                if(i < 5)
                {
                    SingleTon<AudioManager>.Instance.Play(SingleTon<AudioClipContainer>.Instance.Die1, _ai.transform);
                }
                else
                {
                    SingleTon<AudioManager>.Instance.Play(SingleTon<AudioClipContainer>.Instance.Die2, _ai.transform);
                }
                SingleTon<AudioManager>.Instance.Play(SingleTon<AudioClipContainer>.Instance.ArrowHitBody, _ai.transform);
            }
            else
            {
                GlobalHelper.PlayAudioClipIfNotPlaying(_ai, _ai.sfxs.getHit);
                SingleTon<AudioManager>.Instance.Play(SingleTon<AudioClipContainer>.Instance.ArrowHitBody, _ai.transform);
            }

            _ai.GetComponent<NavMeshAgent>().Stop();
        }

        public override void UpdateState()
        {
            if (_ai.Health <= 0)
            {
                // Variant 2 is chosen when the enemy was crouching before the hit and variant 1
                // otherwise, for both death and hit reactions.
                if (_ai.PreviousState == AIStates.Crouch)
                {
                    _ai.animator.SetFloat(_ai.animParams.deathTypeFloat, 2);
                }
                else
                {
                    _ai.animator.SetFloat(_ai.animParams.deathTypeFloat, 1);
                }
            }
            else
            {
                if(_ai.PreviousState == AIStates.Crouch)
                {
                    _ai.animator.SetFloat(_ai.animParams.getHitFloat, 2);
                }
                else
                {
                    _ai.animator.SetFloat(_ai.animParams.getHitFloat, 1);
                }
                
                _timer += Time.deltaTime;
                // The 0.2 second wait gives the animator time to enter GetHit, so the
                // current-state test cannot pass before the reaction starts. The timer is cleared
                // only on this exit.
                if (_timer > 0.2f && _ai.GetCurrentAnimState() != _ai.animStates.getHit)
                {
                    _ai.GoToPreviousState();
                    _timer = 0f;
                }
            }
        }

        public override void DoBeforeLeaving()
        {
            // Clearing getHitFloat on leaving lets the animator drop out of the hit pose.
            _ai.animator.SetFloat(_ai.animParams.getHitFloat, 0);
        }
    }
}
