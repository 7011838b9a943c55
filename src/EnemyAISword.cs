/*
 * Drives a sword enemy: Start builds a four-state machine from the SwordAI state classes, and each
 * frame Update applies gravity, ticks the machine and moves the CharacterController along the
 * enemy's facing. While the game is paused or ended, the animator speed is saved and set to 0, and
 * it is restored on the first frame play resumes.
 */
using UnityEngine;

using Privador;


public class EnemyAISword : MonoBehaviour 
{
    private const float Gravity = 10f;  // Gravity on Character Controller

    private CollisionFlags  _collisionFlags;
    private float           _verticalSpeed;           // Used for calc Gravity

	public float m_MoveSpeed;
    private Vector3 _moveDirection          = Vector3.zero;

    public Transform m_Model;
    StateMachine _enemySM   = null;
    private Animator animator = null;
    /// <summary>
    /// -99 marks that no speed is saved; any other value is the speed to restore after a pause.
    /// </summary>
    private float _animatorSpeed = -99f;

    void Start()
    {
        animator = GetComponentInChildren<Animator>();
        // A negative x scale mirrors the model.
        m_Model.localScale = new Vector3(-1f, 1f, 1f);
        _enemySM = new StateMachine();
        SwordAI_FindPlayer fp       = new SwordAI_FindPlayer(SwordAI_States.FindPlayer, gameObject);
        SwordAI_RunToPlayer rp      = new SwordAI_RunToPlayer(SwordAI_States.RunToPlayer, gameObject);
        SwordAI_Combat com          = new SwordAI_Combat(SwordAI_States.Combat, gameObject);
        SwordAI_Death death         = new SwordAI_Death(SwordAI_States.Death, gameObject);

        _enemySM.AddState(fp);
        _enemySM.AddState(rp);
        _enemySM.AddState(com);
        _enemySM.AddState(death);

        _animatorSpeed = -99f;
    }

	// Update is called once per frame
	void Update () 
	{
        if (GameManager.Instance.gameState == GameManager.GameState.Paused || GameManager.Instance.gameState == GameManager.GameState.EndGame)
        {
            // Only the first paused frame saves the speed, so later paused frames do not overwrite
            // it with 0.
            if (_animatorSpeed == -99f)
            {
                _animatorSpeed = animator.speed;
                animator.speed = 0f;
            }
            return;
        }

        if (animator != null && _animatorSpeed != -99f)
        {
            animator.speed = _animatorSpeed;
            _animatorSpeed = -99f;
        }

        // Now fiddle with gravity & eventually jumping
        ApplyGravity();
        
        // State machine management
        if (_enemySM != null)
            _enemySM.Update();

        // Each frame moves along the current facing, e.g. speed 5 at 0.02 s per frame covers 0.1
        // units, plus the vertical speed; Combat and Death set m_MoveSpeed to 0.
        _moveDirection = transform.forward;
            
		Vector3 moveDis = _moveDirection * m_MoveSpeed + new Vector3(0, _verticalSpeed, 0);
		moveDis *= Time.deltaTime;
		CharacterController charC = GetComponent<CharacterController>();
		_collisionFlags = charC.Move(moveDis);
	}

    void ApplyGravity()
    {
        // Grounding comes from the flags of the previous Move, so it lags one frame; in the air
        // the fall speed grows by 10 per second.
        if (IsGrounded())
        {
			_verticalSpeed = 0.0f;
        }
        else
        {
            _verticalSpeed -= Gravity * Time.deltaTime;
            
        }
    }

    public bool IsGrounded()
    {
        return (_collisionFlags & CollisionFlags.CollidedBelow) != 0;
    }

    // Enemy State Machine
    //////////////////////

    public StateMachine GetEnemyStateMachine() { return _enemySM; }

    public SwordAI_States GetCurrentState()
    {
        // Before Start has built the machine, FindPlayer is reported.
        if (_enemySM == null) return SwordAI_States.FindPlayer;

        return (SwordAI_States)_enemySM.StateID;
    }


}
