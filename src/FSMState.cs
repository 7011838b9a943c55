/*
 * Base for one state of StateMachine: optional enter, leave, input and animation hooks, plus a
 * per-frame UpdateState that each subclass must supply.
 */
using UnityEngine;

public abstract class FSMState 
{
	protected uint stateID;

	public uint StateID
	{
		get
		{
			return stateID;
		}
	}

	public virtual void DoBeforeEntering()
	{}
	
	public virtual void DoBeforeLeaving()
	{}

	public virtual void ProcessInput(InputData data)
	{}

	public abstract void UpdateState();

	public virtual void AnimCompleteEvents()
	{}
}
