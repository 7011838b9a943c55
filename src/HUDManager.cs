/*
 * Drives the in-level heads-up display. Start finds the child UI objects by name, and every child
 * button's click runs through one OnClick switch keyed on the clicked object's name. Power-up
 * buttons spend a count stored in SaveManager when it is above zero and the game allows it; at
 * zero they toggle the in-game store instead. The store's purchases set the public *Bought flags,
 * and those make Update re-read coins and counts. Coroutines animate the health bar, wave banner,
 * achievement popup and cover cooldown, while a float fades the blood overlay. Awake publishes the
 * static instance, but the display methods need Start to have found their objects first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using GooglePlayGames;
using Privador;


    public class HUDManager : MonoBehaviour
    {
        GameObject _pauseMenu;
        GameObject _gameOverScreen;
        Text _noOfKills;

        public Text _noOfCoins;

        GameObject _revivePopup;
        GameObject _notEnoughCoins;
        /// <summary>
        /// True while a DisplayAchievement coroutine runs; Update starts a new popup only while
        /// this is false, so popups show one at a time.
        /// </summary>
        bool _achievementDisplaying;
        /// <summary>
        /// Queue of achievements waiting for the popup. AddAchievementToDisplay ignores duplicates,
        /// and DisplayAchievement removes each entry after it has been shown.
        /// </summary>
        List<AchievementManager.Achievement> _achievementsToDisplay = new List<AchievementManager.Achievement>();
        GameObject _achievementPopup;

        /// <summary>
        /// Set in Awake with no check for an existing instance, so the last HUDManager to wake is
        /// the one Instance returns.
        /// </summary>
        static HUDManager _instance;
        Image _fillArea;

        GameObject _inGameStore;
        Text _waveNo;

        /// <summary>
        /// Scratch copy of the saved TotalCoins, refreshed in Update just before UpdateCoinsDisplay
        /// is called with it.
        /// </summary>
        int _totalCoins;
        /// <summary>
        /// Starts at 0 so the blood overlay stays hidden; EnableBloodScreen sets it to 1 to start
        /// the fade from full opacity.
        /// </summary>
        float _bloodScreenAlphaVal = 0.0f;
        /// <summary>
        /// Store panel object whose child named "Text" shows the coin total; UpdateStoreCoins
        /// writes to it.
        /// </summary>
        public GameObject   _storeCoins;
        int storeScreenCoins;
		
		/// <summary>
		/// Set to true by InGameStore after a purchase. While a flag is true, Update rewrites the
		/// coin total and that item's count every frame. This class only reads these flags.
		/// </summary>
		public bool _cannonBallBought;
		public bool _shieldBought;
		public bool _ArrowsBought;
		public bool _brigadeBought;
		
		/// <summary>
		/// Labels showing how many of each power-up are stored; Update rewrites all four from
		/// SaveManager every frame.
		/// </summary>
		public Text            _cannonText;
        public Text            _shieldText;
        public Text            _arrowsText;
        public Text            _brigadeText;
		
        public static HUDManager Instance
        {
            get
            {
                return _instance;
            }
        }


        Image _bloodScreenEffect;
        /// <summary>
        /// Radial fill drawn over the cover button while it cools down; its parent Button is
        /// disabled for the duration.
        /// </summary>
        Image _crouchButtonCoolDown;
        /// <summary>
        /// While true, Update re-reads TotalCoins each frame and pushes it to the coin label.
        /// </summary>
        public bool m_revivePopup;

        /// <summary>
        /// Handed to the achievement popup's Init in DisplayAchievement; loaded from Resources in
        /// Start.
        /// </summary>
        Sprite _achievementLockedSprite;
        Sprite _achievementUnLockedSprite;

        /// <summary>
        /// Runs before any Start, so other objects can reach Instance from their own Start; the
        /// display fields are still unset until this object's Start.
        /// </summary>
        void Awake()
        {
            _instance = this;
        }

        // Use this for initialization
        void Start()
        {
            // Passing true includes inactive children, so buttons inside hidden popups also get
            // the listener. Each listener calls OnClick with no argument, and OnClick reads which
            // object was clicked from the EventSystem.
            Button[] buttons = GetComponentsInChildren<Button>(true);
            foreach (Button button in buttons)
            {
                button.onClick.AddListener(()=>{OnClick();});   
            }

            // FillArea is the health bar image whose fillAmount UpdatePlayerHealthBar animates.
            _fillArea = GlobalHelper.FindChildGameObject(transform, "FillArea", true).GetComponent<Image>();

            // The pause and game-over screens sit beside the HUD rather than under it, so these
            // searches start from the parent transform.
            _pauseMenu = GlobalHelper.FindChildGameObject(transform.parent, "PauseScreen", true);
            _gameOverScreen = GlobalHelper.FindChildGameObject(transform.parent, "GameOver", true);
            _revivePopup = GlobalHelper.FindChildGameObject(transform, "RevivePopup", true);
            _achievementPopup = GlobalHelper.FindChildGameObject(transform, "Achievement", true);

            // The kill and coin labels are Text components nested under the named objects, hence
            // GetComponentInChildren.
            _noOfKills = GlobalHelper.FindChildGameObject(transform, "AIKills", true).GetComponentInChildren<Text>();
            _noOfCoins = GlobalHelper.FindChildGameObject(transform, "Coins", true).GetComponentInChildren<Text>();
            _inGameStore = GlobalHelper.FindChildGameObject(transform, "InGameStore", true);
            _waveNo = GlobalHelper.FindChildGameObject(transform, "WaveNo", true).GetComponent<Text>();

            _bloodScreenEffect = GlobalHelper.FindChildGameObject(transform, "BloodScreenEffect", true).GetComponent<Image>();
            // Alpha is set to 0 here, so the overlay starts hidden.
            _bloodScreenEffect.color = new Color(_bloodScreenEffect.color.r, _bloodScreenEffect.color.g, _bloodScreenEffect.color.b, 0.0f);
            if (_noOfKills != null)
            {
                _noOfKills.text = "0";
            }

            if (_noOfCoins != null)
            {
                // The coin label starts at the saved total rather than zero, since coins carry
                // over between levels.
                _noOfCoins.text = SingleTon<SaveManager>.Instance.GetInt("TotalCoins").ToString();
            }

            _crouchButtonCoolDown = GlobalHelper.FindChildGameObject(transform, "CoolDown", true).GetComponent<Image>();

            _achievementLockedSprite = Resources.Load("UI/achivements_locked") as Sprite;
            _achievementUnLockedSprite = Resources.Load("UI/achivements_unlocked") as Sprite;
        }

        // Update is called once per frame
        void Update()
        {
			
			// Counts are re-read from SaveManager every frame, so the labels follow purchases in
			// the store and uses in OnClick.
			_cannonText.text = SingleTon<SaveManager>.Instance.GetInt("CannonCount").ToString();
            _shieldText.text = SingleTon<SaveManager>.Instance.GetInt("ShieldCount").ToString();
            _arrowsText.text = SingleTon<SaveManager>.Instance.GetInt("ArrowsCount").ToString();
            _brigadeText.text = SingleTon<SaveManager>.Instance.GetInt("brigadeCount").ToString();
            
            
            
            // StartCoroutine runs DisplayAchievement up to its first yield at once, which sets
            // _achievementDisplaying to true. For example, with two queued achievements, the first
            // starts and the second is skipped in the same loop. After about 3 s the first removes
            // itself and clears the flag, and the next frame starts the second.
            if (_achievementsToDisplay.Count > 0)
            {
                foreach (AchievementManager.Achievement achieve in _achievementsToDisplay)
                { 
                    if (!_achievementDisplaying)
                    {
                        StartCoroutine(DisplayAchievement( achieve,0.5f,3f));
                    }
                }
            }
            // Each purchase flag keeps the coin total and that item's count refreshed from
            // SaveManager while it is set.
            if (_cannonBallBought)
            {
                _noOfCoins.text  = SingleTon<SaveManager>.Instance.GetInt("TotalCoins").ToString();
                _cannonText.text = SingleTon<SaveManager>.Instance.GetInt("CannonCount").ToString();
				
			}
            if (_shieldBought)
            {
                Debug.Log("SAv" + SingleTon<SaveManager>.Instance.GetInt("ShieldCount"));
                _noOfCoins.text = SingleTon<SaveManager>.Instance.GetInt("TotalCoins").ToString();
                _shieldText.text =SingleTon<SaveManager>.Instance.GetInt("ShieldCount").ToString();
                Debug.Log("SAved" + SingleTon<SaveManager>.Instance.GetInt("ShieldCount"));
            }
            if (_ArrowsBought)
            {
                _noOfCoins.text = SingleTon<SaveManager>.Instance.GetInt("TotalCoins").ToString();
                _arrowsText.text = SingleTon<SaveManager>.Instance.GetInt("ArrowsCount").ToString();
            }
            if (_brigadeBought)
            {
                _noOfCoins.text =SingleTon<SaveManager>.Instance.GetInt("TotalCoins").ToString();
                _brigadeText.text = SingleTon<SaveManager>.Instance.GetInt("brigadeCount").ToString();
            }
 

            // At 2 per second, full alpha fades out in about 0.5 s; the last step sets it to 0.
            if (_bloodScreenAlphaVal > 0)
            {
                // Mathf.Max keeps the written alpha from going below zero when the last frame's
                // step overshoots.
                _bloodScreenAlphaVal -= Time.deltaTime * 2;
                _bloodScreenEffect.color = new Color(_bloodScreenEffect.color.r, _bloodScreenEffect.color.g, _bloodScreenEffect.color.b, Mathf.Max(_bloodScreenAlphaVal, 0f));
            }

            if (m_revivePopup)
            {
                _totalCoins = SingleTon<SaveManager>.Instance.GetInt("TotalCoins");
                UpdateCoinsDisplay(_totalCoins);
            }

            // While the PrivadorFb instance reports m_isMax, the saved coin total is likewise
            // re-read and redrawn each frame.
            if (PrivadorPlugin.PrivadorFb.GetInstance().m_isMax)
            {
                _totalCoins = SingleTon<SaveManager>.Instance.GetInt("TotalCoins");
                UpdateCoinsDisplay(_totalCoins);
            }
        }

        /// <summary>
        /// The button's GameObject name picks the action, so scene object names must match these
        /// case labels exactly; any other name does nothing.
        /// </summary>
        public void OnClick()
        {
            string name = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name;
            switch (name)
            {
                case "Pause":
                    // Toggles the pause screen; PauseMenu's OnEnable pauses the game whenever the
                    // screen is shown.
                    _pauseMenu.SetActive(!_pauseMenu.activeSelf);
                    Debug.Log("Pause Button Clicked");
                    break;
                case "Revive":
                    break;
                case "WatchVideoAd":
                    break;
                case "Skip":
                    {
                        ShowGameOver();
                    }
                    break;
                // The store's coin label is refreshed before the branch, so it is current if the
                // store opens. A count of 0 toggles the store, whose OnEnable pauses the game.
                // Otherwise a cannonball is spent only if a player exists and CanFireCannon
                // agrees. For example, a count of 3 becomes 2, is saved and shown, the cannon
                // fires, and the achievement tally rises by 1.
                case "CannonBall":
                    {
                        storeScreenCoins = SingleTon<SaveManager>.Instance.GetInt("TotalCoins");
                        int cannonBallCount = SingleTon<SaveManager>.Instance.GetInt("CannonCount");
                        Debug.Log("store Coins  :: " + storeScreenCoins);
                        UpdateStoreCoins(storeScreenCoins);
                        if(cannonBallCount == 0)
                        {
                            _inGameStore.SetActive (!_inGameStore.activeSelf);
                        }
                        else
                        {
                            if (GameManager.Instance.GetPlayer() != null)
                            {
                                PowerUpManager pm = GameManager.Instance.GetPlayer().GetComponent<PowerUpManager>();
                                if (pm != null && pm.CanFireCannon()) 
                                {
                                    cannonBallCount--;
                                    SingleTon<SaveManager>.Instance.SetInt("CannonCount", cannonBallCount);
                                    _cannonText.text = cannonBallCount.ToString();
                                    pm.FireCannon();
                                    SingleTon<AchievementManager>.Instance.UpdateCannonPowerUpCount(1);
                                }
                            }
                        }
                    }
                    break;
                case "Shield":
                    {
                        int shieldCount = SingleTon<SaveManager>.Instance.GetInt("ShieldCount");
                        storeScreenCoins = SingleTon<SaveManager>.Instance.GetInt("TotalCoins");
                        Debug.Log("store Coins  :: " + storeScreenCoins);
                        UpdateStoreCoins(storeScreenCoins);
                        if(shieldCount == 0)
                        {
                            _inGameStore.SetActive (!_inGameStore.activeSelf);
                        }
                        else
                        {
                            PowerUpManager pm = GameManager.Instance.GetPlayer() != null ? GameManager.Instance.GetPlayer().GetComponent<PowerUpManager>() : null;
                            // A shield is spent only when none is active, so pressing during an
                            // active shield costs nothing.
                            if (pm != null && !pm.IsShieldActive) 
                            {
                                shieldCount--;
                                SingleTon<SaveManager>.Instance.SetInt("ShieldCount",shieldCount);
                                _shieldText.text = shieldCount.ToString();
                                pm.DeployShield();
                                SingleTon<AchievementManager>.Instance.UpdateShieldPowerUpCount(1);
                            }
                        }
                    }
                    break;
                case "Arrows":
                    {
                        int arrowsCount = SingleTon<SaveManager>.Instance.GetInt("ArrowsCount");
                        storeScreenCoins =SingleTon<SaveManager>.Instance.GetInt("TotalCoins");
                        UpdateStoreCoins(storeScreenCoins);
                        if(arrowsCount == 0)
                        {
                            _inGameStore.SetActive (!_inGameStore.activeSelf);
                        }
                        else
                        {
                            // A new rain of arrows is spent only after the previous one reports
                            // complete; otherwise the press does nothing.
                            if (SingleTon<RainOfArrows>.Instance.IsROAComplete())
                            {
                                arrowsCount--;
                                SingleTon<SaveManager>.Instance.SetInt("ArrowsCount", arrowsCount);
                                _arrowsText.text = arrowsCount.ToString();                                
                                SingleTon<LevelManager>.Instance.DeployRainOfArrows();
                                SingleTon<AchievementManager>.Instance.UpdateRainOfArrowsCount(1);

                            }
                        }

                    }
                    break;
                case "Brigade":
                    {
                        int brigadeCount = SingleTon<SaveManager>.Instance.GetInt("brigadeCount");
                        storeScreenCoins = SingleTon<SaveManager>.Instance.GetInt("TotalCoins");
                        Debug.Log("store Coins  :: " + storeScreenCoins);
                        UpdateStoreCoins(storeScreenCoins);
                        if(brigadeCount == 0)
                        {
                            _inGameStore.SetActive (!_inGameStore.activeSelf);
                        }
                        else
                        {
                            // The elephant wave is spent only when ElephantWave reports it is
                            // ready; otherwise the count is kept.
                            if (SingleTon<ElephantWave>.Instance.IsReadyToDeploy())
                            {
                                brigadeCount--;
                                SingleTon<SaveManager>.Instance.SetInt("brigadeCount", brigadeCount);
                                _brigadeText.text = brigadeCount.ToString();
                                SingleTon<LevelManager>.Instance.DeployElephantWave();
                                SingleTon<AchievementManager>.Instance.UpdateElephantPowerUpCount(1);
                            }
                        }
                       
                    }
                    break;
                case "TakeCover":
                    {
                        Debug.Log("Take cover ");
                        // Sends the cover input to the Player, then starts the cooldown that
                        // disables this button. The coroutine is started by name with a 5-second
                        // time.
                        GameManager.Instance.GetPlayer().GetComponent<Player>().ProcessInput(InputData.TakeCover, Vector3.zero);
                        StartCoroutine("CrouchCoolDown",5.0f);
                    }
                    break;
            }
        }

        public void UpdateKillsDisplay(int kills)
        {
            _noOfKills.text = kills.ToString();
        }

        /// <summary>
        /// Also saves the value as TotalCoins, so callers pass the new total, not an amount to add.
        /// </summary>
        public void UpdateCoinsDisplay(int coins)
        {
            _noOfCoins.text = coins.ToString();
            SingleTon<SaveManager>.Instance.SetInt("TotalCoins",coins);

        }

        public void UpdateStoreCoins(int coins)
        {
            _storeCoins.transform.FindChild("Text").GetComponent<Text>().text = coins.ToString();
        }

        /// <summary>
        /// Only activates the screen if it is hidden, so repeated calls are harmless.
        /// </summary>
        public void ShowGameOver()
        {
            Debug.Log("Show game over screen command received " + (_gameOverScreen != null ? _gameOverScreen.name : "null"));
            if (_gameOverScreen != null && !_gameOverScreen.activeSelf)
            {
                _gameOverScreen.SetActive(true);
            }
        }

        /// <summary>
        /// Does nothing if the popup is already showing. Otherwise it hides any not-enough-coins
        /// message, shows the popup and sets the game state to EndGame.
        /// </summary>
        public void ShowRevivePopup()
        {
            if (_revivePopup != null && !_revivePopup.activeSelf)
            {
                if (_notEnoughCoins != null && _notEnoughCoins.activeSelf)
                {
                    _notEnoughCoins.SetActive(false);
                }
                _revivePopup.SetActive(true);
                GameManager.Instance.SetGameState(GameManager.GameState.EndGame);
            }
            
        }
       

        /// <summary>
        /// val is a percentage from 0 to 100, mapped to a fillAmount from 0 to 1. The bar eases
        /// from its current fill over about 0.5 s, since t grows at rate 2. For example, full
        /// health going to val 40 moves fillAmount from 1.0 to 0.4. Callers must start this with
        /// StartCoroutine.
        /// </summary>
        public IEnumerator UpdatePlayerHealthBar(int val)
        {
            float currentValue = _fillArea.fillAmount;
            float targetVal = val/100.0f;

            float t = 0.0f;
            float rate = 2.0f;

            while (t < 1.0f)
            {
                t += Time.deltaTime * rate;
                _fillArea.fillAmount = Mathf.Lerp(currentValue, targetVal, t);
                yield return null;
            }

            _fillArea.fillAmount = targetVal;
        }

        /// <summary>
        /// Contains prevents the same achievement from being queued twice while it waits or shows.
        /// </summary>
        public void AddAchievementToDisplay(AchievementManager.Achievement achievement)
        {
            if(!_achievementsToDisplay.Contains(achievement))
            {
                _achievementsToDisplay.Add(achievement);
            }
                       
        }

        /// <summary>
        /// A video-ad revive is free. A coin revive costs 50: with 120 coins, 70 are saved, the
        /// player revives, the popup closes and the game returns to InGame. Below 50 coins it only
        /// shows the not-enough-coins message.
        /// </summary>
        void RevivePlayer(bool throughVideoAd)
        {
            if (throughVideoAd)
            {
                SingleTon<LevelManager>.Instance.RevivePlayer();
                _revivePopup.SetActive(false);
                GameManager.Instance.SetGameState(GameManager.GameState.InGame);
                return;
            }
            
            int coins = SingleTon<SaveManager>.Instance.GetInt("TotalCoins");
            
            if(coins >= 50)
            {
                Debug.Log("Have enough coins, revivePlayer");
                coins -= 50;
                SingleTon<SaveManager>.Instance.SetInt("TotalCoins",coins);
                SingleTon<LevelManager>.Instance.RevivePlayer();
                _revivePopup.SetActive(false);
                GameManager.Instance.SetGameState(GameManager.GameState.InGame);
                
            }
            else
            {
                if (!_notEnoughCoins.activeSelf)
                {
                    _notEnoughCoins.SetActive(true);
                }               
            }
        }

        /// <summary>
        /// Fills the popup with the achievement's text and both sprites, then opens it through the
        /// Animator's IsOpen bool. It holds for displayTime (3 s from Update), closes, marks the
        /// achievement as displayed, removes it from the queue and clears the busy flag. Finally it
        /// awards 100 coins: a saved total of 250 becomes 350, both shown and saved.
        /// </summary>
        IEnumerator DisplayAchievement(AchievementManager.Achievement achievement, float time, float displayTime)
        {
            _achievementDisplaying = true;
            _achievementPopup.GetComponent<UIAchievementItem>().Init(achievement.name, achievement.description, _achievementLockedSprite, _achievementUnLockedSprite, false);
            Animator animator = _achievementPopup.GetComponent<Animator>();
            if (animator != null)
            {
                animator.SetBool("IsOpen", true);
            }

            yield return new WaitForSeconds(displayTime);
            if (animator != null)
            {
                animator.SetBool("IsOpen", false);
            }
            achievement.SetDisplayPref(true);
            if (_achievementsToDisplay.Contains(achievement))
            {
                _achievementsToDisplay.Remove(achievement);
            }
            _achievementDisplaying = false;
			
			int totalCoins = SingleTon<SaveManager>.Instance.GetInt("TotalCoins");
			totalCoins +=	100;
			Instance.UpdateCoinsDisplay(totalCoins);
			
			
			
        }

        /// <summary>
        /// Grows the "Wave N" label's font from 0 to 80 over about 0.5 s; at t = 0.25 the size is
        /// 20. It then holds for 1 s and hides the label with font size 0 and zero scale.
        /// </summary>
        public IEnumerator ShowWaveNumber(int currentWaveNo)
        {
            _waveNo.gameObject.SetActive(true);
            _waveNo.transform.localScale = Vector3.one;
            float originalFontSize = 0.0f;
            float toFontSize = 80.0f;

            _waveNo.text = "Wave " + currentWaveNo;
            float t = 0.0f;
            float rate = 2.0f;
            while (t < 1.0f)
            {
                t += Time.deltaTime * rate;
                _waveNo.fontSize = (int)Mathf.Lerp(originalFontSize, toFontSize, t);
                yield return null;
            }

            yield return new WaitForSeconds(1.0f);
            _waveNo.fontSize = 0;
            _waveNo.transform.localScale = Vector3.zero;
            _waveNo.gameObject.SetActive(false);
        }
        
        /// <summary>
        /// The button is disabled for the whole run. The first loop waits time seconds with no
        /// visual. The second shows the overlay draining from full to empty over another time
        /// seconds, so the 5 passed from OnClick keeps the button off for about 10 s.
        /// </summary>
        IEnumerator CrouchCoolDown(float time)
        {
            Button coverButton = _crouchButtonCoolDown.GetComponentInParent<Button>();
            coverButton.interactable = false;
            float t = 0.0f;
            float rate = 1.0f / time;
            while (t < 1.0f)
            {
                t += Time.deltaTime * rate;
                yield return null;
            }
            _crouchButtonCoolDown.fillAmount = 1.0f;
            _crouchButtonCoolDown.gameObject.SetActive(true);
            Text coolDownText = _crouchButtonCoolDown.GetComponentInChildren<Text>();
            t = 0.0f;
            while (t < 1.0f)
            {
                if (coolDownText != null)
                {
                    // Shows the whole seconds left rounded up; with 3.4 s remaining the label
                    // reads 4.
                    coolDownText.text = ((int)time + 1).ToString();
                }
                time -= Time.deltaTime;
                t += Time.deltaTime * rate;
                _crouchButtonCoolDown.fillAmount = Mathf.Lerp(1.0f, 0.0f, t);
                yield return null;
            }
            _crouchButtonCoolDown.gameObject.SetActive(false);
            coverButton.interactable = true;

        }

        /// <summary>
        /// Full opacity here; Update then fades the overlay out over the next frames.
        /// </summary>
        public void EnableBloodScreen()
        {
            _bloodScreenAlphaVal = 1.0f;
        }

        /// <summary>
        /// Hides the power-up panel and the cover button, finding both by name on each call.
        /// </summary>
        public void DisablePowerUpIcons()
        {
            GameObject powerUps = GlobalHelper.FindChildGameObject(transform, "PowerUps", true);
            powerUps.SetActive(false);
            GameObject coverButton = GlobalHelper.FindChildGameObject(transform, "TakeCover", true);
            coverButton.SetActive(false);
        }

        /// <summary>
        /// Shows the power-up panel and the cover button again, found by name as in
        /// DisplayPowerUpIcons.
        /// </summary>
        public void EnablePowerUpIcons()
        {
            GameObject powerUps = GlobalHelper.FindChildGameObject(transform, "PowerUps", true);
            powerUps.SetActive(true);

            GameObject coverButton = GlobalHelper.FindChildGameObject(transform, "TakeCover", true);
            coverButton.SetActive(true);
        }
    }
