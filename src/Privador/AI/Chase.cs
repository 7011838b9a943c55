/*
 * Moves the enemy to its assigned cover point. Each frame the agent is aimed there at a fixed
 * speed of 8, while AIController turns and animates along the agent's desired velocity; arrival
 * switches to Crouch.
 */
using UnityEngine;

namespace Privador.AI
{
    public class Chase : FSMState
    {
        EnemyAI _ai;
        AIController _controller;
        NavMeshAgent _agent;

        public Chase(EnemyAI ai)
        {
            _ai = ai;
            _controller = _ai.GetComponent<AIController>();
            _agent = _ai.GetComponent<NavMeshAgent>();
            stateID = (uint)AIStates.Chase;
        }

        public override void DoBeforeEntering()
        {
            base.DoBeforeEntering();
        }

        public override void UpdateState()
        {
			if (_ai.assosiatedCoverPoint != null) 
			{
				_agent.speed = 8f;
				_agent.SetDestination (_ai.assosiatedCoverPoint.transform.position);
				_controller.Move(_agent.desiredVelocity, 1f);
			}

            //if we reached the destination, go to crouch...
            if (_agent.remainingDistance <= _agent.stoppingDistance && Vector3.Distance(_ai.transform.position, _agent.destination) < 1f)
            {
                _ai.GoToState(AIStates.Crouch);
            }
            
        }

        public override void DoBeforeLeaving()
        {
            base.DoBeforeLeaving();
            // Zeroing the agent speed and the Forward float on leaving stops the walk before the
            // next state runs.
            _agent.speed = 0;

            _ai.animator.SetFloat("Forward", 0);
        }
    }
}
