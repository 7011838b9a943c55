/*
 * Deals damageValue to a Player-tagged collider that has PlayerHealth, then destroys itself on any
 * trigger contact.
 */
using UnityEngine;
using Privador;

public class DamageMaker : MonoBehaviour {

	public int damageValue;

	public void OnTriggerEnter(Collider other)
	{
		Debug.Log("DamageMaker entered " + other.name);
		if(other.tag.Contains("Player") && (other.GetComponent<PlayerHealth>() != null))
		{
			other.GetComponent<PlayerHealth>().DoDamage(damageValue);
		}
		Destroy(gameObject);
	}
}
