/*
 * Sits on the player's model object and relays model-level events to the Player component on its
 * parent. It swaps which weapons are visible, forwards arrow spawning and release to the bow,
 * moves the state machine on when the shoot or hit animations finish, and spawns blood particles.
 * While translation is on, Update ties the player's move speed to the animator's speed.
 */
using UnityEngine;
using Privador;

public class Player_Model : MonoBehaviour {
	public Transform m_HandSword;
	public Transform m_BeltSword;
	public Transform m_Bow;
	
	bool _translate = false;
	
	public Transform m_BloodSpawnPt;
	
	Vector3 _playerInitPos = Vector3.zero;
	
	void Start () 
	{
	}
	void Update () 
	{
		if(_translate)
		{
			Animator playerAnimator = GetComponent<Animator>();
			// Scales the forward speed with the animator, so during sword combat's 0.03 slow
			// motion the player moves at 5 × 0.03 = 0.15 instead of 5.
			transform.parent.gameObject.GetComponent<Player>().m_MoveSpeed = 5 * playerAnimator.speed ;
		}
	}
	void ShootComplete()
	{
		transform.parent.gameObject.GetComponent<Player>().GetPlayerStateMachine().ChangeState((uint)Player_States.STATE_NORMAL);
	}
	
	void ReleaseArrow()
	{
		GlobalHelper.FindChildGameObject(transform,"A@Bow_01",true).GetComponent<BowScript>().ReleaseArrow();
	}
	
	void SpawnArrow()
	{
		GlobalHelper.FindChildGameObject(transform,"A@Bow_01",true).GetComponent<BowScript>().SpawnArrow();
	}
	
	void TakeOutSword()
	{
		m_Bow.gameObject.SetActive(false);
		m_BeltSword.gameObject.SetActive(false);
		m_HandSword.gameObject.SetActive(true);
	}
	
	void TakeOutBow()
	{
		m_Bow.gameObject.SetActive(true);
		m_BeltSword.gameObject.SetActive(true);
		m_HandSword.gameObject.SetActive(false);
	}
	
	public void HideArrow()
	{
		m_Bow.gameObject.GetComponent<BowScript>().HideArrow();
	}
	
	public void UnHideArrow()
	{
		m_Bow.gameObject.GetComponent<BowScript>().UnHideArrow();
	}
	
	void GetHitCompleted()
	{
		transform.parent.gameObject.GetComponent<Player>().GetPlayerStateMachine().ChangeState((uint)Player_States.STATE_SWORD_COMBAT);
		// Both the stored hit number and the Animator parameter go back to 0 so the hit animation
		// is not chosen again on the next entry.
		transform.parent.gameObject.GetComponent<Player>().GetHitAnimNum = 0;
		transform.parent.gameObject.GetComponent<Player>().m_Model.GetComponent<Animator>().SetInteger("GetHitOrDeath",0);
	}
	
	void DeathAnimComplete()
	{
		HUDManager.Instance.ShowGameOver();
	}
	
	void StartTranslation2()
	{
		// Translation only starts in sword combat; in any other state the call does nothing and
		// leaves the speed unchanged.
		if(transform.parent.gameObject.GetComponent<Player>().GetPlayerStateMachine().StateID == (uint)Player_States.STATE_SWORD_COMBAT)
		{
			_translate = true;
			_playerInitPos = transform.parent.position;
		}
	}
	
	public void StopTranslation()
	{
		_translate = false;
		transform.parent.gameObject.GetComponent<Player>().m_MoveSpeed = 0;
	}
	
	void StartTranslation()
	{
	}
	
	void StopDeathAnimTranslation()
	{
	}
	
	void SpawnBloodPFX()
	{
		Instantiate(Resources.Load("Particles/AI_Blood2_fx",typeof(GameObject)),m_BloodSpawnPt.position,Quaternion.identity);
	}
	
}
