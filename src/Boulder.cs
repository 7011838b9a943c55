/*
 * A cannonball projectile. In Start it registers with the player's PowerUpManager and loads the
 * blast prefab. It ignores triggers from its own Model child and from other boulders. On any other
 * trigger it deals 1000 damage to an EnemyAI on that collider or its parents, then plays blast
 * particles, camera shake and sound, unregisters and destroys itself.
 */
using UnityEngine;

public class Boulder : MonoBehaviour 
{
	private GameObject blastParticles;
	// Use this for initialization
	void Start () 
	{
		RegisterOrUnRegister(true);
		blastParticles = Resources.Load("Particles/Blast") as GameObject;
	}

	void OnTriggerEnter(Collider other)
	{
		// Skips its own Model child, whose collider would otherwise set it off as soon as it
		// touches it.
		if(other.transform.GetInstanceID() == transform.FindChild("Model").GetInstanceID())
		{
			return;
		}

		if(other.name.Contains("Boulder"))
		{
			return;
		}
		
		EnemyAI enemy = other.GetComponentInParent<EnemyAI>();
		if(enemy == null)
		{
			enemy = other.GetComponent<EnemyAI>();
		}
		if(enemy != null)
		{
			enemy.DoDamage(1000);
		}

		ShowBlastParticles();
		SingleTon<AudioManager>.Instance.Play(SingleTon<AudioClipContainer>.Instance.CannonBallExplode, Camera.main.transform);
		Debug.Log("Boulder entered : "+other.name,other);
		RegisterOrUnRegister(false);
		Destroy(gameObject);
	}

	void ShowBlastParticles()
	{
		blastParticles = Instantiate(blastParticles, transform.position, blastParticles.transform.rotation) as GameObject;
		Camera.main.GetComponent<CameraShake>().Shake();
		Destroy(blastParticles, 1.0f);
	}

	/// <summary>
	/// Does nothing when no player exists or the player has no PowerUpManager.
	/// </summary>
	void RegisterOrUnRegister(bool register)
	{
		GameObject p = SingleTon<Privador.GameManager>.Instance.GetPlayer();
		if(p != null)
		{
			PowerUpManager pu = p.GetComponent<PowerUpManager>();
			if(pu != null)
			{
				if(register)
				{
					pu.RegisterBoulder(this);
				}
				else
				{
					pu.UnRegisterBoulder(this);
				}
			}
		}
	}
}
