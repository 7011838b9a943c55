/*
 * Sells power-ups for coins inside a level. Each click on one of its buttons goes to OnClick,
 * keyed on the button's name. Every Buy case charges 50 of the saved TotalCoins for one more of
 * the matching SaveManager count, then sets the matching flag on HUDManager.Instance so the HUD
 * refreshes. Showing the store pauses the game through OnEnable, and Back resumes play and hides
 * it. The first instance is kept across scene loads, and a later one destroys its own GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using Privador;

    public class InGameStore : MonoBehaviour
    {
        /// <summary>
        /// Re-read from SaveManager at the start of each purchase, so an earlier value is never
        /// reused.
        /// </summary>
        int Coins;

        public Text _noOfCoins;

        private static InGameStore _instance = null;

        public static InGameStore GetInstance()
        {
            return _instance;
        }

        void Awake()
        {
            // Make sure there is only one instance of this gameobject and keep it around
            // for all the levels
            if (_instance == null)
            {
                _instance = this;
                DontDestroyOnLoad(_instance);
            }
            else if (_instance != this)
            {
                // A later copy destroys its whole GameObject, not just this component, leaving the
                // kept instance in charge.
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Runs every time the store is activated, including each toggle from the HUD, so opening
        /// it always pauses; Back undoes this.
        /// </summary>
        void OnEnable()
        {
            GameManager.Instance.Pause(true);
        }

        // Use this for initialization
        void Start()
        {
            // The child "Text" line holds purchase messages and starts blank.
            transform.FindChild("Text").GetComponent<Text>().text = string.Empty;
            // Without the includeInactive argument, only buttons active at Start get the listener.
            Button[] buttons = GetComponentsInChildren<Button>();
            if(buttons.Length > 0)
            {
                foreach(Button button in buttons)
                {
                    button.onClick.AddListener(()=>{OnClick();});
                }
            }
        }

        // Update is called once per frame
        void Update()
        {
            
        }
	

        /// <summary>
        /// The clicked button's GameObject name selects the case; unmatched names do nothing.
        /// </summary>
        public void OnClick()
        {
            
            string name = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name;
        
            switch(name)
            {
                case "BuyCannonBall":
                 {
                 Coins = SingleTon<SaveManager>.Instance.GetInt("TotalCoins");
                            Debug.Log ("buy cannon Balls");
                            // The message is cleared on every attempt, so an earlier "NO
                            // SUFFICIENT COINS" does not linger after a successful buy.
                            transform.FindChild("Text").GetComponent<Text>().text = string.Empty;
                            // Every item costs 50. With 120 coins, the count rises by 1 and 70 is
                            // saved and shown. With 40 coins nothing is saved and only the message
                            // appears.
                            if (Coins < 50) {
                                transform.FindChild("Text").GetComponent<Text>().text = "NO SUFFICIENT COINS";
                            } else {
								int cannonCount = SingleTon<SaveManager>.Instance.GetInt("CannonCount");
								cannonCount ++;
                                SingleTon<SaveManager>.Instance.SetInt("CannonCount", cannonCount);
                                Coins -= 50;
                                SingleTon<SaveManager>.Instance.SetInt("TotalCoins",Coins);
                                _noOfCoins.text = Coins.ToString ();
                                // Tells the HUD to keep its coin label and cannon count current
                                // from now on.
                                HUDManager.Instance._cannonBallBought = true;
                            }
						}
                    break;
			case "BuyShield":
					{
                        Coins = SingleTon<SaveManager>.Instance.GetInt("TotalCoins");
                        Debug.Log ("buy Shield");
                        transform.FindChild("Text").GetComponent<Text>().text = string.Empty;
                        if (Coins < 50) {
                            transform.FindChild("Text").GetComponent<Text>().text = "NO SUFFICIENT COINS";
                        } else {
							int shieldCount = SingleTon<SaveManager>.Instance.GetInt("ShieldCount");
							shieldCount ++;
                            SingleTon<SaveManager>.Instance.SetInt("ShieldCount", shieldCount);
                            Coins -= 50;
                            SingleTon<SaveManager>.Instance.SetInt("TotalCoins",Coins);
                            _noOfCoins.text = Coins.ToString ();
                            HUDManager.Instance._shieldBought = true;
                        }
					}
				break;
			case "BuyArrows":
					{
                        Coins = SingleTon<SaveManager>.Instance.GetInt("TotalCoins");
                        Debug.Log ("buy Arrows");
                        transform.FindChild("Text").GetComponent<Text>().text = string.Empty;
                        if (Coins < 50) {
                            transform.FindChild("Text").GetComponent<Text>().text = "NO SUFFICIENT COINS";
                        } else {
							int arrowsCount = SingleTon<SaveManager>.Instance.GetInt("ArrowsCount");
							arrowsCount ++;
                            SingleTon<SaveManager>.Instance.SetInt("ArrowsCount", arrowsCount);
                            Coins -= 50;
                            SingleTon<SaveManager>.Instance.SetInt("TotalCoins",Coins);                          
                            _noOfCoins.text = Coins.ToString ();
                            HUDManager.Instance._ArrowsBought = true;
                        }
					}
				break;
			case "BuyBrigade":
					{
                        Coins = SingleTon<SaveManager>.Instance.GetInt("TotalCoins");
                        Debug.Log ("buy Brigade");
                        transform.FindChild("Text").GetComponent<Text>().text = string.Empty;
                        if (Coins < 50) {
                            transform.FindChild("Text").GetComponent<Text>().text = "NO SUFFICIENT COINS";
		                	} else {
								int brigadeCount = SingleTon<SaveManager>.Instance.GetInt("brigadeCount");
								brigadeCount ++;
                                SingleTon<SaveManager>.Instance.SetInt("brigadeCount", brigadeCount);
		                		Debug.Log ("brigade"+brigadeCount);
		                		Debug.Log ("prefs brigade"+ SingleTon<SaveManager>.Instance.GetInt("brigadeCount"));
		                		Coins -= 50;
                                SingleTon<SaveManager>.Instance.SetInt("TotalCoins",Coins);
                                _noOfCoins.text = Coins.ToString ();
                                HUDManager.Instance._brigadeBought = true;
		                	}
					}
				break;

            // Resumes the game if a GameManager exists, then hides the store. The message is
            // cleared after deactivation, which still works because the object remains.
            case "Back":
                {
                   if (GameManager.Instance != null)
                    {
                        GameManager.Instance.Pause(false);
                    }
                gameObject.SetActive(false);
                    	transform.FindChild("Text").GetComponent<Text>().text = string.Empty;
                }
                break;
            }
        }
    }
