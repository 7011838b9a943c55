using UnityEngine;

/// <summary>
/// On a bow (the player's and the archers'): nocks an arrow and looses it at the target, dealing
/// damage to the enemy or player whose collider the line from the bow to the target meets.
/// </summary>
public class BowScript : MonoBehaviour
{
	public GameObject arrowPrefab;
	public int damage = 10;

	Vector3 _targetLoc;
	GameObject _arrow;

	public void SetTargetLoc(Vector3 target)
	{
		_targetLoc = target;
	}

	public void SpawnArrow()
	{
		if (_arrow != null || arrowPrefab == null)
		{
			return;
		}
		_arrow = Instantiate(arrowPrefab, transform.position, transform.rotation) as GameObject;
		_arrow.transform.parent = transform;
	}

	/// <summary>
	/// The arrow flies for show and is removed after 5 seconds; the hit is decided at once by a
	/// ray from the bow to a little past the target.
	/// </summary>
	public void ReleaseArrow()
	{
		SpawnArrow();
		if (_arrow != null)
		{
			_arrow.transform.parent = null;
			SingleTon<Projectile>.Instance.Launch(_arrow.transform, transform.position, _targetLoc);
			Destroy(_arrow, 5f);
			_arrow = null;
		}

		Vector3 dir = _targetLoc - transform.position;
		RaycastHit hit;
		if (Physics.Raycast(transform.position, dir, out hit, dir.magnitude + 0.5f))
		{
			EnemyAI enemy = hit.collider.GetComponentInParent<EnemyAI>();
			if (enemy != null)
			{
				enemy.DoDamage(damage);
				return;
			}
			Privador.PlayerHealth player = hit.collider.GetComponentInParent<Privador.PlayerHealth>();
			if (player != null)
			{
				player.DoDamage(damage);
			}
		}
	}

	public void HideArrow()
	{
		if (_arrow != null)
		{
			_arrow.SetActive(false);
		}
	}

	public void UnHideArrow()
	{
		if (_arrow != null)
		{
			_arrow.SetActive(true);
		}
	}
}
