/*
 * Keeps a list of FSMState objects with distinct StateIDs, one of which is current. ChangeState
 * runs the old state's leave hook before the new state's enter hook. Update and ProcessInput pass
 * through to the current state.
 */
using UnityEngine;
using System.Collections.Generic;

public class StateMachine 
{
	uint					_currentStateID;
	FSMState 				_prevState;
	FSMState				_currentState;
	List<FSMState> 			_states;
	
	public StateMachine()
	{
		_states = new List<FSMState>();
	}

	public uint StateID
	{
		get
		{
			return _currentStateID;
		}
	}

	public uint PreviousState
	{
		get 
		{
			if (_prevState == null)
				return 0;
			// Returns 0 until the first successful ChangeState.
			return _prevState.StateID;
		}
	}

	public FSMState CurrentState
	{
		get
		{
			return _currentState;
		}
	}
	
	public void AddState(FSMState s)
	{
		if (s == null)
		{
			Debug.LogError("Trying to add NULL state");
			return;
		}

		if(_states.Count == 0)
		{
			_states.Add(s);
			// The first state becomes current without DoBeforeEntering being called.
			_currentStateID = s.StateID;
			_currentState = s;
			return;
		}
		else
		{
			foreach(FSMState state in _states)
			{
			 	if(state.StateID == s.StateID)
				{
					Debug.LogError("State already exists in the list and you are trying to add again");
					return;
				}
			}
			
			_states.Add(s);
		}
	}
	
	public void ChangeState(uint ID)
	{
		// The ID is stored before the search, so an ID with no matching state still changes
		// StateID while CurrentState stays the same.
		_currentStateID = ID;

		foreach(FSMState state in _states)
		{
			// Changing to the current state's own ID runs its leave and enter hooks again.
			if(state.StateID == _currentStateID)
			{
				_currentState.DoBeforeLeaving();
				_prevState = _currentState;
				_currentState = state;
				_currentState.DoBeforeEntering();
				break;
			}
		}
	}
	
	public void Update()
	{
		if (_currentState != null)
		{
			_currentState.UpdateState ();
		}
	}

	public void ProcessInput(InputData data)
	{
		if (_currentState != null)
		{
			_currentState.ProcessInput (data);
		}
	}
}
