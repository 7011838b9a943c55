using UnityEngine;

/// <summary>
/// Cover slot: assigning an enemy marks it ASSIGNED, that enemy's capsule entering marks it
/// OCCUPIED, and a dead or destroyed holder reopens it.
/// </summary>
public class CoverPoint : MonoBehaviour
{
	public enum CurrentState
	{
		eCS_ASSIGNED,
		eCS_OCCUPIED,
		eCS_OPEN,
	}

	private EnemyAI _occupiedAI;
	private EnemyAI _assignedTo;

	public CurrentState m_CurrentState = CurrentState.eCS_OPEN;

	public EnemyAI AssignedTo
	{
		get
		{
			return _assignedTo;
		}
		set
		{
			_assignedTo = value;
			m_CurrentState = CurrentState.eCS_ASSIGNED;
		}
	}
	// Use this for initialization
	void Start ()
	{
	
	}

	public bool IsFree()
	{
		return m_CurrentState == CurrentState.eCS_OPEN;
	}

	// Update is called once per frame
	void Update ()
	{
		switch(m_CurrentState)
		{
		case CurrentState.eCS_ASSIGNED:
			{
				if(!AssignedTo || AssignedTo.IsDead())                   //previously assigned AI is dead or gone, make the point OPEN 
				{
					m_CurrentState = CurrentState.eCS_OPEN;
				}
			}
			break;
		case CurrentState.eCS_OCCUPIED:
			{
				if(_occupiedAI)
				{
					_occupiedAI.combatProps.comabtAreaRange = 100f;

					if(_occupiedAI.IsDead())
					{
						_occupiedAI = null;
						m_CurrentState = CurrentState.eCS_OPEN;
					}
				}
				else
				{
					m_CurrentState = CurrentState.eCS_OPEN;
				}
			}
			break;
		}
	}

	void OnTriggerStay(Collider other)
	{
		// Only the assigned enemy's capsule collider can occupy the point; its other colliders and
		// other enemies are ignored.
		if(other.tag.Contains("Enemy") && other is CapsuleCollider && AssignedTo == other.GetComponent<EnemyAI>())
		{
			_occupiedAI = other.GetComponent<EnemyAI>();
			m_CurrentState = CurrentState.eCS_OCCUPIED;
		}
	}
}
