/*
 * A powerup elephant. It registers with ElephantWave and runs straight ahead at speed except while
 * paused. Once it is distance away from its spawn spot it unregisters and destroys itself. It
 * damages enemies it passes through.
 */
using UnityEngine;

public class Elephant : MonoBehaviour 
{
	public float distance;
	public float speed;
	Vector3 _startPoint;
	Animator _animator;
	
	void Start()
	{
		_startPoint = transform.position;
		_animator = GetComponent<Animator>();
		SingleTon<ElephantWave>.Instance.Register(this);

		if(_animator != null)
		{
			_animator.SetFloat("RunType", Random.value);
		}
	}
	
	void Update()
	{
		if(SingleTon<Privador.GameManager>.Instance.gameState == Privador.GameManager.GameState.Paused)	return;
		
		transform.Translate(Vector3.forward * speed * Time.deltaTime, Space.Self);
		if(Vector3.Distance(_startPoint,transform.position) >= distance)
		{
			SingleTon<ElephantWave>.Instance.UnRegister(this);
			Destroy(gameObject);
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		// Damage is given to an object tagged Enemy that has an EnemyAI.
		if(other.tag.Contains("Enemy") && other.GetComponent<EnemyAI>() != null)
		{
			other.GetComponent<EnemyAI>().DoDamage(1000);
		}
	}
}
