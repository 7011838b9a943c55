/*
 * Player controller. Start builds a state machine with seven states, Idle first so that it becomes
 * current. Every frame, Update moves the CharacterController along its forward at m_MoveSpeed with
 * simple gravity, then updates the current state. Clicks reach ProcessInput, which passes them to
 * the current state and the bow and stores the position for the states to read. While the game is
 * Paused or EndGame, the animator's speed is saved and set to 0, and it is restored on the first
 * frame of play.
 */
using UnityEngine;
using Privador;

namespace Privador
{
	public class Player : MonoBehaviour 
	{
		/// <summary>
		/// Vertical speed falls by 10 units per second for each second spent airborne.
		/// </summary>
		const	float Gravity			= 10.0f;

        CollisionFlags 	_collisionFlags;
		Vector3 		_moveDirection	= Vector3.zero;
		float 			_verticalSpeed;
        public float    m_MoveSpeed;
        float           _CurrMoveSpeed;
        public 	Transform	    m_Model;
        BowScript _bowScript;

        // variable used to get the location the player is clicked at
        public Vector3          m_clickedTargetLoc          = Vector3.zero;
        /// <summary>
        /// Set once in Start, so the Shoot state's later turns do not move this reference.
        /// </summary>
        public	Vector3		    m_initialFwdVector		    = Vector3.zero;

		protected       StateMachine _playerSM;
		
		[HideInInspector]
		public	        Animator animator;

        public Transform CurrCoverPt {get; set;}

		[HideInInspector]
		public	float m_SwordCombatInitDist = 3.5f;
		public	float m_SwordCombatAttackDist = 1.2f;
		public int GetHitAnimNum {get;set;}
		/// <summary>
		/// -99 marks that no animator speed is saved.
		/// </summary>
		float _animatorSpeed = -99f;
		public bool VideoAdsShown {get; set;}
		public bool RevivedUsingCoins {get; set;}

		void Start () 
		{
			animator = GetComponentInChildren<Animator>();

			_playerSM = new StateMachine();
			Player_Idle _playerIdle = new Player_Idle(Player_States.Idle, this.gameObject);
			Player_Shoot _playerShoot = new Player_Shoot(Player_States.Shoot, this.gameObject);
			Player_UnderCover _playerCover = new Player_UnderCover(Player_States.Cover, this.gameObject);
			Player_TakeOutSword _playerTakeOutSword = new Player_TakeOutSword(Player_States.TakeOutSword, this.gameObject);
			Player_SwordCombat _playerSwordCombat = new Player_SwordCombat(Player_States.SwordCombat, this.gameObject);
			Player_GetHit _playerGetHit = new Player_GetHit(Player_States.GetHit, this.gameObject);
			Player_Run _playerMove = new Player_Run(Player_States.Run, this.gameObject);
			// The first state added becomes current; AddState logs and ignores a repeated state
			// ID.
			_playerSM.AddState(_playerIdle);
			_playerSM.AddState(_playerShoot);
			_playerSM.AddState(_playerCover);
			_playerSM.AddState(_playerTakeOutSword);
			_playerSM.AddState(_playerSwordCombat);
			_playerSM.AddState(_playerGetHit);
			_playerSM.AddState(_playerMove);

			m_initialFwdVector = this.transform.forward;

			SetCurrentCoverPt();

			_animatorSpeed = -99f;

			VideoAdsShown = false;
			RevivedUsingCoins = false;
        }

		public void ProcessInput (InputData data, Vector3 hitLocation)
		{
			if (_playerSM != null)
			{
				_playerSM.ProcessInput (data);
			}

            // BowScript is looked up on the first input, hidden or not (a duel hides the bow), and
            // then cached. The states see the new target on their next UpdateState.
            if (_bowScript == null)
            {
                _bowScript = transform.GetComponentsInChildren<BowScript>(true)[0];
            }
            _bowScript.SetTargetLoc(hitLocation);
            m_clickedTargetLoc = hitLocation;
		}
		
		void Update()
		{
			if (SingleTon<GameManager>.Instance.gameState == GameManager.GameState.Paused ||
				SingleTon<GameManager>.Instance.gameState == GameManager.GameState.EndGame)
			{
				// Saving only when the sentinel is present keeps later paused frames from
				// overwriting the saved speed with 0.
				if (_animatorSpeed == -99f)
				{
					_animatorSpeed = animator.speed;
					animator.speed = 0f;
				}
				return;
			}

			// Restores the saved speed once and clears the sentinel, so the next pause saves
			// again.
			if (animator != null && _animatorSpeed != -99f)
			{
				animator.speed = _animatorSpeed;
				_animatorSpeed = -99f;
			}

			// ApplyGravity uses the flags from last frame's Move, because this frame's Move comes
			// after it.
			ApplyGravity();

			_moveDirection = transform.forward;
            _CurrMoveSpeed = m_MoveSpeed;
			// With m_MoveSpeed 2 at 60 fps, the player moves about 0.033 units forward per frame,
			// even while Idle.
			Vector3 velocity = _moveDirection * _CurrMoveSpeed + new Vector3 (0, _verticalSpeed, 0);
			velocity *= Time.deltaTime;
			
			CharacterController controller = this.GetComponent<CharacterController>();
			_collisionFlags = controller.Move (velocity);

			if (_playerSM != null)
			{
				_playerSM.Update ();
			}
		}

		void ApplyGravity ()
		{
			if (IsGrounded ())
			{
				// Resetting to zero on the ground keeps downward speed from piling up between
				// falls.
				_verticalSpeed = 0.0f;
			}
			else
			{
				_verticalSpeed -= Gravity * Time.deltaTime;
			}
		}

		public bool IsGrounded()
		{
			return (((_collisionFlags) & CollisionFlags.CollidedBelow) != 0);
		}

		public StateMachine GetPlayerStateMachine ()
		{
			return _playerSM;
		}

		public Player_States GetCurrentState()
		{
			// Before Start has built the machine, Idle is reported.
			if (_playerSM == null)
				return Player_States.Idle;
	
			return (Player_States)_playerSM.StateID;
		}

		void SetCurrentCoverPt()
		{
			GameObject[] coverPoints = GameObject.FindGameObjectsWithTag(Tags.PlayerCoverPts);
			foreach (GameObject coverPt in coverPoints)
			{
				float distance = Vector3.Distance(transform.position, coverPt.transform.position);
				// If several points are within 0.5 units, the last one found wins. If none is,
				// CurrCoverPt stays null.
				if (distance < 0.5f)
				{
					CurrCoverPt = coverPt.transform;
				}
			}
		}
	}
}
