using UnityEngine;

namespace Privador
{
    /// <summary>
    /// Player health script.
    /// </summary>
    public class PlayerHealth : MonoBehaviour
    {
        public int maxHealth;
        public int Health { get; private set; }

        private uint _prevPlayerState;
        private bool _isDeathRegistered;
        private float _tsRevive = 1.0f; // To avoid multiple hits as invaders are simultaneously attacking Ashoka
        /// <summary>
        /// Health starts at maxHealth each time the component wakes, so maxHealth must be set
        /// before the object becomes active.
        /// </summary>
        private void Awake()
        {
            Health = maxHealth;
            _isDeathRegistered = false;
        }

        private void Update()
        {
            // _isDeathRegistered makes the death count rise once per death, not once per frame
            // while health stays at or below zero.
            if (IsDead() && !_isDeathRegistered)
            {
                AchievementManager.Instance.UpdatePlayerDeadCount(1);
                _isDeathRegistered = true;
            }

            // _tsRevive climbs from 0 after a revive and stops once it reaches 1, so it only
            // measures the first second of grace.
            if (_tsRevive < 1.0f)
                _tsRevive += Time.deltaTime;
        }

        /// <summary>
        /// Damage is ignored in the first half second after a revive, while in Cover, or while a
        /// shield is up. For example, a hit at _tsRevive 0.4 does nothing.
        /// </summary>
        public void DoDamage(int val)
        {
            if (_tsRevive > 0.5f)
            {
                Player player = GetComponent<Player>();
                if (player.GetPlayerStateMachine().StateID != (uint)Player_States.Cover)
                {
                    if (GetComponent<PowerUpManager>() != null)
                    {
                        if (GetComponent<PowerUpManager>().IsShieldActive)
                            return;
                    }

                    // Health is not clamped, so it can go below zero. IsDead and the HUD must cope
                    // with negative values.
                    Health -= val;
                    StartCoroutine(HUDManager.Instance.UpdatePlayerHealthBar(Health));
                    Camera.main.GetComponent<CameraMgr>().SwitchOnBloodScreenEffect();
                    if (Health > 0)
                    {
                        // Only hits above 20 that leave the player alive switch to the hit state.
                        // Each of the two hit animations is picked half the time.
                        if (val > 20)
                        {
                            int randValue = Random.Range(0, 100);
                            if (randValue < 50)
                                player.GetHitAnimNum = 1;
                            else
                                player.GetHitAnimNum = 2;

                            // Change player to getting hit state
                            player.GetPlayerStateMachine().ChangeState((uint)Player_States.GetHit);
                        }
                    }
                    else
                    {
                        // Animation 3 marks the fatal hit. The state before it is saved so Revive
                        // can return to it; hits after death keep it.
                        player.GetHitAnimNum = 3;

                        // Change player to getting hit state
                        if (Health + val > 0)
                            _prevPlayerState = player.GetPlayerStateMachine().CurrentState.StateID;
                        player.GetPlayerStateMachine().ChangeState((uint)Player_States.GetHit);
                    }
                }
            }
        }
        public bool IsDead()
        {
            return Health <= 0;
        }

        /// <summary>
        /// Revive picks a state from the one saved at death. Idle, Shoot and GetHit all go back to
        /// Idle, SwordCombat is restored, and other states are left as they are.
        /// </summary>
        public void Revive()
        {
            Player player = GetComponent<Player>();
            if (_prevPlayerState == (uint)Player_States.Idle || _prevPlayerState == (uint)Player_States.Shoot || _prevPlayerState == (uint)Player_States.GetHit)
            {
                // Make the player to be in idle state
                player.GetPlayerStateMachine().ChangeState((uint)Player_States.Idle);
                player.m_Model.gameObject.GetComponent<Animator>().SetTrigger("Idle");
            }
           else if (_prevPlayerState == (uint)Player_States.SwordCombat)
            {
                // Make the player to be in attack state
                player.GetPlayerStateMachine().ChangeState(_prevPlayerState);
                player.m_Model.gameObject.GetComponent<Animator>().SetTrigger("AttackIdle");
            }

            // Resetting _tsRevive to 0 starts the half-second window in which DoDamage ignores
            // hits.
            _tsRevive = 0.0f;
            player.GetHitAnimNum = 0;
            player.m_Model.GetComponent<Animator>().SetInteger("GetHitOrDeath", 0);
            Health = maxHealth;
            // Clearing the flag lets the next death be counted again.
            _isDeathRegistered = false;

            AchievementManager.Instance.UpdatePlayerReviveCount(1);
            StartCoroutine(HUDManager.Instance.UpdatePlayerHealthBar(Health)); // Update Health bar
        }

        private void WakeUpPlayer()
        {
            Player player = GetComponent<Player>();
            if (_prevPlayerState == (uint)Player_States.Idle || _prevPlayerState == (uint)Player_States.Shoot)
            {
                // Make the player to be in idle state
                player.m_Model.gameObject.GetComponent<Animator>().SetTrigger("Idle");
            }
            else if (_prevPlayerState == (uint)Player_States.SwordCombat)
            {
                // Make the player to be in attack state
                player.m_Model.gameObject.GetComponent<Animator>().SetTrigger("AttackIdle");
            }
        }
    }
}
