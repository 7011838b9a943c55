/*
 * Drives one enemy. Start caches the player, the animator, the hash tables and the nav agent,
 * copies the inspector health into the runtime value, registers with EnemyManager, and builds a
 * state machine of GetHit, Chase, Combat and Crouch states. Each frame, Update either freezes the
 * enemy while the game is paused or ended, or ticks the state machine. Damage arrives through
 * DoDamage, from the player's limb colliders or from other callers. It sends a living enemy into
 * GetHit unless it is already there, and GetHit later returns to the previous state or plays the
 * death animation.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Privador.AI;
using Privador;


public class EnemyAI : MonoBehaviour
{
    [Serializable]
    public class CombatProps
    {
        public GameObject spearSpawnNode;
        public GameObject bulletPrefab;

        /// <summary>
        /// Distance from the player within which EnemyManager.IsAnyAIInCombatArea counts this
        /// enemy. CoverPoint raises it to 100 each frame while this enemy occupies its slot.
        /// </summary>
        public float comabtAreaRange = 4f;
        public float combatMoveSpeed = 1.5f;

        [Header("Melee Properties")]
        public float punchRange = 1.7f;

        public float punchDelay = 3f;


        [Header("Range Properties")]
        public float shootDelay = 2f;
        public int   noOfBullets = 3;
        
    }

    [Serializable]
    public class ChaseProps
    {
        public float chaseSpeed = 4.0f;
        public float waitTimeIfPlayerLost =5f;
    }

    [Serializable]
    public class CrouchProps
    {
        public float minTimeToCrouch;
        public float maxTimeToCrouch;
    }

    [Serializable]
    public class SFX
    {
        public AudioClip footStep;
        public AudioClip punch;
        public AudioClip pistolFire;
        public AudioClip getHit;
        public AudioClip death;
    }
    /// <summary>
    /// Inspector starting health. Start copies it into the runtime value behind Health, and only
    /// that runtime value is lowered by damage and read by IsDead.
    /// </summary>
    public int        health = 100;

    public ChaseProps chaseProps = new ChaseProps();
    public CrouchProps crouchProps = new CrouchProps();
    public CombatProps combatProps = new CombatProps();
    public SFX		  sfxs = new SFX ();

    public AITypes          enemyType;

    public bool             IsShootingRangeAI { get; set; }

    [HideInInspector]
    public List<BoxCollider> punchDamageTriggers = new List<BoxCollider>();

    public GameObject		player;
    public GameObject 		healthbarprefab;

    [Header("Hacks")]
    public AIStates         currentState;
    /// <summary>
    /// While set, each Update forces health to zero and sends the enemy into GetHit, which then
    /// takes its death branch.
    /// </summary>
    public bool killThis;

    [HideInInspector]
    public Animator         animator;

    [HideInInspector]
    public Transform        spawnPoint;

    [HideInInspector]
    public Transform        getHitCollider;

    [HideInInspector]
    public EnemyAnimatorHashIDs.AnimatorStates    animStates;

    [HideInInspector]
    public EnemyAnimatorHashIDs.AnimatorParameters animParams;

    public GameObject[] armour;
    public CoverPoint	assosiatedCoverPoint;

    private StateMachine    _aiStateMachine;

    private int             _health;
    public int Health
    {
        get
        {
            return _health;
        }
        set
        {
            _health = value;
        }
    }

    private NavMeshAgent _navAgent;
    private GameObject _blobShadow;
    private GameObject _healthbar;
    private bool _isShieldBroken;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");

        animator = GetComponentInChildren<Animator>();

        animStates = GameObject.FindObjectOfType<EnemyAnimatorHashIDs>().animatorStates;
        animParams = GameObject.FindObjectOfType<EnemyAnimatorHashIDs>().animatorParams;

        _navAgent = GetComponent<NavMeshAgent>();

        _health = health;

        SingleTon<EnemyManager>.Instance.RegisterEnemy(this);

        _isShieldBroken = false;

        // The state machine is built last because the state constructors read the components
        // cached above; GetHit, for one, copies ai.animator.
        ConfigureStateMachine();
    }

    void ConfigureStateMachine()
    {
        _aiStateMachine = new StateMachine();

        // Each state assigns its own stateID from AIStates, and GoToState passes AIStates values
        // cast to uint to match those IDs.
        GetHit getHitState = new GetHit(this);
        Chase chaseState = new Chase(this);        
        Combat combatState = new Combat(this);
        Crouch crouchState = new Crouch(this);

        _aiStateMachine.AddState(getHitState);
        _aiStateMachine.AddState(chaseState);
        _aiStateMachine.AddState(combatState);
        _aiStateMachine.AddState(crouchState);
    }

    void Update()
    {
        // A paused or ended game returns here before the state machine runs, with animator and
        // agent speeds zeroed by OnGamePause. The check below sets the animator back to speed 1 on
        // the first unpaused frame.
        if (SingleTon<GameManager>.Instance.gameState == GameManager.GameState.Paused || 
            SingleTon<GameManager>.Instance.gameState == GameManager.GameState.EndGame)
        {
            OnGamePause();
            return;
        }

        if (animator != null)
        {
            if (animator.speed != 1f)
            {
                animator.speed = 1f;
            }
        }

        _aiStateMachine.Update();

        if (killThis)
        {
            Health = 0;
            GoToState(AIStates.Gethit);
        }

        currentState = CurrentState;
    }

    private void UpdateShadow()
    {
        RaycastHit raycastToGround = new RaycastHit();
        if (Physics.Raycast(this.transform.position, -this.transform.up, out raycastToGround, 10))
        {
            _blobShadow.transform.position = raycastToGround.point + new Vector3(0, 0.1f, 0);
        }
    }

    void OnGamePause()
    {
        animator.speed = 0;
        _navAgent.speed = 0;
    }

    void OnTriggerEnter(Collider other)
    {
        // Player hits are recognised by the striking collider's name: any collider whose name
        // contains one of these four strings counts.
        if (other.name.Contains("L_HandCollider") || other.name.Contains("R_HandCollider") || other.name.Contains("L_LegCollider") || other.name.Contains("R_LegCollider"))
        {
            other.gameObject.SendMessage("PlayPunchAudio");
            Instantiate(Resources.Load("PunchPFX", typeof(GameObject)), other.transform.position, Quaternion.identity);

            getHitCollider = other.transform;
            // A hit that lands while the enemy is already in GetHit still plays the sound and
            // effect, but it deals no damage.
            if (_aiStateMachine.StateID != (uint)AIStates.Gethit)
            {
                Debug.Log("Cannot get Damage value from the player...hence applying 30 as Damage.");
                DoDamage(30);
            }
        }
    }


    public void GoToState(AIStates state)
    {
        _aiStateMachine.ChangeState((uint)state);
    }

    public AIStates CurrentState
    {
        get { return (AIStates)_aiStateMachine.StateID; }
    }

    public AIStates PreviousState
    {
        get { return (AIStates)_aiStateMachine.PreviousState; }
    }

    public void GoToPreviousState()
    {
        GoToState(PreviousState);
    }

    public int GetCurrentAnimState()
    {
        return animator.GetCurrentAnimatorStateInfo(0).nameHash;
    }

    public bool IsDead()
    {
        // Zero or negative health counts as dead, so overkill still reads as dead: health 20 hit
        // for 30 gives -10.
        return Health <= 0 ? true : false;
    }

    void SetCurrentPlayer()
    {
        player = GameObject.FindGameObjectWithTag("Player");
    }

    public void DoDamage(int val)
    {
        if(IsDead())
        {
            return;
        }

        // The first hit on an armoured archer hides its armour, plays the shield sound and counts
        // a shield break. Its damage is still subtracted below, and later hits skip this block.
        if(enemyType == AITypes.ArmoredArcher && _isShieldBroken == false)
        {
            BreakShield();
            SingleTon<AudioManager>.Instance.Play(SingleTon<AudioClipContainer>.Instance.ArrowHitShield,transform);
            _isShieldBroken = true;
        }

        Health -= val;

        // Entering GetHit only from another state means its entry sounds and agent stop run once
        // per reaction, not once per hit.
        if (CurrentState != AIStates.Gethit)
        {
            GoToState(AIStates.Gethit);
        }
    }

    private void BreakShield()
    {
        SingleTon<AchievementManager>.Instance.UpdateShieldBreakCount(1);
        DisableArmour();
    }

    public void DisableArmour()
    {
        if(armour.Length == 0)
        {
            return;
        }

        foreach (GameObject part in armour)
        {
            part.SetActive(false);
        }
    }
}
