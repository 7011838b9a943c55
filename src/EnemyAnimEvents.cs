/*
 * Animation-event receivers on the enemy's model. Each looks up the parent EnemyAI once and caches
 * it, then does one of three things: spawns projectiles toward the Player-tagged object, hands
 * arrow timing to a child BowScript, or tears the enemy down after its death animation.
 */
using UnityEngine;

public class EnemyAnimEvents : MonoBehaviour {

    private EnemyAI _enemy;
    public EnemyAI Enemy
    {
        get
        {
            if(_enemy == null)
            {
                _enemy = GetComponentInParent<EnemyAI>();
            }
            return _enemy;
        }
    }

	/// <summary>
	/// Removes the enemy from both EnemyManager lists before destroying its root object, so the
	/// manager stops holding it.
	/// </summary>
	public void AfterDeath ()
    {
        Debug.Log("Enemy after death");
        SingleTon<EnemyManager>.Instance.UnRegisterEnemy(Enemy);
		SingleTon<Privador.AchievementManager>.Instance.UpdateArcherKills(1);
        Destroy(Enemy.gameObject);
	}

    public void ThrowSpear()
    {
        var bullet = Enemy.combatProps.bulletPrefab;
        var spear = Instantiate(bullet, Enemy.combatProps.spearSpawnNode.transform.position, Quaternion.identity) as GameObject;
        var target = GameObject.FindGameObjectWithTag("Player").transform;
        // Both projectile methods aim at the player's position at the moment of the event,
        // launching from spearSpawnNode. The spawned object is destroyed 5 seconds later if it
        // still exists.
        SingleTon<Projectile>.Instance.Launch(spear.transform, Enemy.combatProps.spearSpawnNode.transform.position, target.position, 25f, 20f, true);
        Destroy(spear, 5);
    }

    public void ShootArrow()
    {
        var bullet = Enemy.combatProps.bulletPrefab;
        var spear = Instantiate(bullet, Enemy.combatProps.spearSpawnNode.transform.position, Quaternion.identity) as GameObject;
        var target = GameObject.FindGameObjectWithTag("Player").transform;
        SingleTon<Projectile>.Instance.Launch(spear.transform, Enemy.combatProps.spearSpawnNode.transform.position, target.position, 5f, 9.8f, true);
        Destroy(spear, 5);
    }

    public void SpawnArrow()
    {
        BowScript bowscript = GetComponentInChildren<BowScript>();
        bowscript.SpawnArrow();
    }

    public void ReleaseArrow()
    {
        var target = GameObject.FindGameObjectWithTag("Player").transform;
        BowScript bowscript = GetComponentInChildren<BowScript>();
        // Aims one unit above the player's pivot before the arrow is released.
        bowscript.SetTargetLoc(target.position + new Vector3(0,1f,0));
        bowscript.ReleaseArrow();
    }
}
