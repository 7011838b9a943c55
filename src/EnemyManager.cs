/*
 * Singleton registry of enemies. EnemyAI.Start adds each enemy to m_TotalAIs once, and
 * EnemyAnimEvents.AfterDeath removes it from both lists. GetClosestEnemyToPos searches only
 * m_EnemiesInAttackState. IsAnyAIInCombatArea checks every registered enemy against its own combat
 * range.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyManager : SingleTon<EnemyManager>
{
    public bool m_PlayerAlreadyWarned = false;
    public List<EnemyAI> m_TotalAIs = new List<EnemyAI>();
    public List<EnemyAI> m_EnemiesInAttackState = new List<EnemyAI>();

    public EnemyAI GetClosestEnemyToPos(Vector3 pos)
    {
        EnemyAI closestEnemy = null;

        if (m_EnemiesInAttackState.Count == 0)
        {
            return null;
        }

        if (m_EnemiesInAttackState.Count == 1)
        {
            return m_EnemiesInAttackState[0];
        }

        // Walks adjacent pairs, takes the nearer of each pair (the earlier one on a tie) and keeps
        // it if it is no farther than the best so far. Example with distances 5, 2, 7: pair (5,2)
        // picks 2, pair (2,7) picks 2 again, so the result is the second enemy.
        for (int i = 0; i < m_EnemiesInAttackState.Count - 1; i++)
        {
            if (Vector3.Distance(m_EnemiesInAttackState[i].transform.position, pos) <= Vector3.Distance(m_EnemiesInAttackState[i + 1].transform.position, pos))
            {
                if (closestEnemy == null)
                {
                    closestEnemy = m_EnemiesInAttackState[i];
                }
                else
                {
                    closestEnemy = Vector3.Distance(closestEnemy.transform.position, pos) <= Vector3.Distance(m_EnemiesInAttackState[i].transform.position, pos) ? closestEnemy : m_EnemiesInAttackState[i];
                }
            }
            else
            {
                if (closestEnemy == null)
                {
                    closestEnemy = m_EnemiesInAttackState[i + 1];
                }
                else
                {
                    closestEnemy = Vector3.Distance(closestEnemy.transform.position, pos) <= Vector3.Distance(m_EnemiesInAttackState[i + 1].transform.position, pos) ? closestEnemy : m_EnemiesInAttackState[i + 1];
                }
            }
        }

        return closestEnemy;
    }

    public void RegisterEnemy(EnemyAI ai)
    {
        if (!m_TotalAIs.Contains(ai))
        {            
            m_TotalAIs.Add(ai);
        }
    }

    public void UnRegisterEnemy(EnemyAI ai)
    {
        if (m_TotalAIs.Contains(ai))
        {
            m_TotalAIs.Remove(ai);
        }

        if(m_EnemiesInAttackState.Contains(ai))
        {
            m_EnemiesInAttackState.Remove(ai);
        }
    }

    public bool IsAnyAIInCombatArea()
    {
        Vector3 diffVec;

        foreach (EnemyAI v in m_TotalAIs)
        {
            // Destroyed entries compare equal to null in Unity and are skipped. Each enemy uses
            // its own comabtAreaRange, so one holding a cover point counts out to 100 units.
            if (v != null)
            {
                diffVec = v.transform.position - v.player.transform.position;
                if (diffVec.magnitude <= v.combatProps.comabtAreaRange)
                    return true;
            }
        }

        return false;
    }
}
