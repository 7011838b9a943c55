/*
 * Drives the parent sword enemy's EnemyAISword move speed from parameterless handlers that nothing
 * in this class calls. It also spawns a blood particle prefab at a set point.
 */
using UnityEngine;

public class SwordAI_Model : MonoBehaviour {

	private Vector3 _toPos = Vector3.zero;
	private bool _fallAnimStarted = false;
	public Transform m_Sword;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(_fallAnimStarted)
			transform.parent.position = Vector3.Lerp(transform.parent.position, _toPos, Time.deltaTime * 2f);

		if(_translate)
		{
			Animator anim = GetComponent<Animator>();
			// While translating, the speed follows the Animator's playback speed; for example,
			// anim.speed 1.5 gives 7.5.
			transform.parent.gameObject.GetComponent<EnemyAISword>().m_MoveSpeed = 5.0f * anim.speed;
		}
	}
	void DeathAnimComplete()
	{
	}
	void StartTranslation()
	{
		// Moves the parent backwards and turns off its CharacterController.
		transform.parent.gameObject.GetComponent<EnemyAISword>().m_MoveSpeed = -5.0f;
		transform.parent.gameObject.GetComponent<CharacterController>().enabled = false;
	}
	void StopDeathAnimTranslation(){
		transform.parent.gameObject.GetComponent<EnemyAISword>().m_MoveSpeed = 0.0f;
	}
	void StartTranslation2()
	{
		// Only starts following the animation while the parent's state machine is in the Combat
		// state.
		if(transform.parent.gameObject.GetComponent<EnemyAISword>().GetEnemyStateMachine().StateID == (uint)SwordAI_States.Combat)
			_translate = true;
	}
	public void StopTranslation()
	{
		_translate = false;
		transform.parent.gameObject.GetComponent<EnemyAISword>().m_MoveSpeed = 0.0f;
	}
	private bool _translate = false;
	public Transform m_BloodSpawnPt;
	/// <summary>
	/// Loads the prefab from a Resources path on each call and places it at m_BloodSpawnPt with no
	/// rotation.
	/// </summary>
	void SpawnBloodPFX()
	{
		Instantiate(Resources.Load("Particles/AI_Blood2_fx", typeof(GameObject))
		  ,m_BloodSpawnPt.position,
		   Quaternion.identity);
	}
}
