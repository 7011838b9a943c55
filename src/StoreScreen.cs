/*
 * Shop screen with two faces on the same four item panels. One face sells cannon balls, shields,
 * arrows and brigades for 50 saved coins each. The other buys coin packs through PrivadorStore.
 * Clicking "Coins" spins the panels a full turn about X over half a second in Update, and the face
 * is swapped at the halfway point. Saved totals and counts live in SaveManager under string keys.
 * Those keys are read back into the Text labels in Start, during the flip, and on each frame for
 * the coin total.
 */
using UnityEngine;
using UnityEngine.UI;
using Privador.UI;
using PrivadorPlugin;
using UnityEngine.EventSystems;

public class StoreScreen : UIScreen
{
	/// <summary>
	/// Start and end angles of the flip; the Coins click resets them to a full 0 to 360 turn about
	/// X.
	/// </summary>
	private Vector3 from = new Vector3(0,0,0);
	private Vector3 to = new Vector3(360,0,0);
	/// <summary>
	/// rotate drives the animation in Update, and _isUtilities picks which face is shown once the
	/// panels reach the halfway angle.
	/// </summary>
	private bool rotate = false, _isUtilities = true;
	private float time = 0;
	private Vector3 rot;
	/// <summary>
	/// Guards the face swap so it runs once per flip even though several frames have rot.x of 180
	/// or more.
	/// </summary>
	private bool _isDetailsSet = false;
	public Sprite[] _storeImg;
	public Sprite [] _utilitiesImg;
	/// <summary>
	/// Mirrors the toggle button's label and decides the flip direction: "Store" flips to the
	/// coin-pack face and "Utilities" flips back.
	/// </summary>
	public string _buttonText;
	private GameObject _cannonBall;
	/// <summary>
	/// Cached saved coin total, refreshed every frame in Update, and the value the 50-coin
	/// purchases check and reduce.
	/// </summary>
	private int Coins;
	
	private Text _totalCoins;
	public bool m_purchased = false;
	private Text _cannonNo, _shieldNo, _arrowNo, _brigadeNo;
	
	/// <summary>
	/// Single shared instance. The first StoreScreen to wake keeps it and survives scene loads; any
	/// later one destroys its own GameObject.
	/// </summary>
	private static StoreScreen _instance = null;
	public static StoreScreen GetInstance ()
	{
		return _instance;
	}
	
	public  override void Awake ()
	{
		base.Awake();
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(_instance);
		}
		else if (_instance != this)
		{
			Destroy(gameObject);
		}
		Debug.Log("awake");
	}
	
	// Use this for initialization
	void Start () {
		// Takes the starting label from the scene so the first Coins click flips in the right
		// direction.
		_buttonText = transform.FindChild ("BG/Coins/Text").GetComponent<Text>().text;
		_totalCoins = transform.FindChild ("BG/TotalCoins/Text").GetComponent<Text> ();
		_cannonNo = transform.FindChild ("BG/CannonBallBg/CannonBallImg/Text").GetComponent<Text> ();
		_shieldNo = transform.FindChild ("BG/ShieldBg/shieldImg/Text").GetComponent<Text> ();
		_arrowNo = transform.FindChild ("BG/ArrowsBg/ArrowsImg/Text").GetComponent<Text> ();
		_brigadeNo= transform.FindChild ("BG/BrigadeBg/BrigadeImg/Text").GetComponent<Text> ();
		_totalCoins.text = SingleTon<SaveManager>.Instance.GetInt ("TotalCoins").ToString ();
		_cannonNo.text = SingleTon<SaveManager>.Instance.GetInt ("CannonCount").ToString ();
		_shieldNo.text = SingleTon<SaveManager>.Instance.GetInt ("ShieldCount").ToString ();
		_arrowNo.text = SingleTon<SaveManager>.Instance.GetInt ("ArrowsCount").ToString ();
		_brigadeNo.text = SingleTon<SaveManager>.Instance.GetInt ("brigadeCount").ToString ();
		Debug.Log ("Total" + SingleTon<SaveManager>.Instance.GetInt ("TotalCoins").ToString ());
	}
	
	// Update is called once per frame
	public override void Update () {
		base.Update();
		// Refreshing from SaveManager each frame makes the label and Coins follow coin changes
		// made elsewhere, such as ConfirmBuy.
		Coins = SingleTon<SaveManager>.Instance.GetInt ("TotalCoins");
		_totalCoins.text = SingleTon<SaveManager>.Instance.GetInt ("TotalCoins").ToString ();
		if (rotate) {
			float duration = 0.5f;
			time += Time.deltaTime;
			
			// Normalised progress of the flip. For example, at 0.25 seconds pos is 0.5 and rot.x
			// is 180, which triggers the face swap.
			float pos = time / duration;
			
			// On the frame pos passes 1 the flag is cleared, but the clamped Lerp still writes
			// 360, so the panels end a full turn back at their start.
			if (pos > 1) {
				rotate = false;
				time = 0;
			}
			
			rot = Vector3.Lerp (from, to, pos);
			transform.FindChild ("BG/CannonBallBg").eulerAngles = rot;
			transform.FindChild ("BG/ShieldBg").eulerAngles = rot;
			transform.FindChild ("BG/ArrowsBg").eulerAngles = rot;
			transform.FindChild ("BG/BrigadeBg").eulerAngles = rot;
			// The first frame past half a turn swaps the face and sets _isDetailsSet, so later
			// frames of the same flip skip this block.
			if (rot.x >= 180 && !_isDetailsSet) {
				if (!_isUtilities) {
					// ToGoogleStore fills the count labels, but they are emptied right after, so
					// the coin-pack face shows no item counts.
					ToGoogleStore ();
					_cannonNo.text = string.Empty;
					_shieldNo.text = string.Empty;
					_arrowNo.text = string.Empty;
					_brigadeNo.text = string.Empty;
				} else {
					ToUtilities ();
					_cannonNo.text = SingleTon<SaveManager>.Instance.GetInt ("CannonCount").ToString ();
					_shieldNo.text = SingleTon<SaveManager>.Instance.GetInt ("ShieldCount").ToString ();
					_arrowNo.text = SingleTon<SaveManager>.Instance.GetInt ("ArrowsCount").ToString ();
					_brigadeNo.text = SingleTon<SaveManager>.Instance.GetInt ("brigadeCount").ToString ();
				}
			}
		}
	}

	/// <summary>
	/// Adds the coins for one of four coin-pack product ids to the saved total; the amounts match
	/// the labels set in ToGoogleStore. Any other id leaves the total unchanged, because no case
	/// handles it.
	/// </summary>
	public void ConfirmBuy(string productId)
	{
		int coins = SingleTon<SaveManager>.Instance.GetInt ("TotalCoins");
		switch (productId) {
		case "com.privador.ashoka.cp150":
			coins += 250;
			SingleTon<SaveManager>.Instance.SetInt ("TotalCoins", coins);
			break;
		case "com.privador.ashoka.cp300":

			coins += 550;
			SingleTon<SaveManager>.Instance.SetInt ("TotalCoins", coins);
			break;
		case "com.privador.ashoka.cp450":

			coins += 900;
			SingleTon<SaveManager>.Instance.SetInt ("TotalCoins", coins);
			break;
		case "com.privador.ashoka.cp750":

			coins += 1650;
			SingleTon<SaveManager>.Instance.SetInt ("TotalCoins", coins);
			break;
		}
	}
	
	
	public override void OnClick ()
	{
		base.OnClick ();
		// Branches on the name of the clicked object after base.OnClick has run.
		switch (EventSystem.current.currentSelectedGameObject.name) {
		case "CannonBall":
			// On the coin-pack face each item panel starts an in-app purchase of the product at
			// its index, 0 to 3, in m_android_products.
			if(!_isUtilities){
				Debug.Log("store Iab");
				PrivadorStore.GetInstance().purchase(PrivadorStore.GetInstance().m_android_products[0]);
					}
			else{
				// On the item face a panel costs 50 coins. For example, 120 coins buys one cannon
				// ball, raising CannonCount by one and leaving 70. Below 50 the player gets the
				// "Insufficient Coins" popup.
				if(Coins >= 50){
					Debug.Log("cannonBallStore" + SingleTon<SaveManager>.Instance.GetInt ("CannonCount"));
					int currentCannonCount = SingleTon<SaveManager>.Instance.GetInt ("CannonCount");
					currentCannonCount++;
					SingleTon<SaveManager>.Instance.SetInt ("CannonCount", currentCannonCount);
					_cannonNo.text = currentCannonCount.ToString ();
					Debug.Log("cannonBallStore2" + SingleTon<SaveManager>.Instance.GetInt ("CannonCount"));
					// The total is cut from the cached Coins and saved, so a second click before
					// the next Update already sees the lower value.
					Coins -= 50;
					SingleTon<SaveManager>.Instance.SetInt("TotalCoins",Coins);
					Debug.Log("coins" +SingleTon<SaveManager>.Instance.GetInt("TotalCoins"));
				}
				else{
					Debug.Log("cannonBallStore else" + SingleTon<SaveManager>.Instance.GetInt ("CannonCount"));
					UIPopUpManager.Instance.ShowPopup("Insufficient Coins");
				}
			}
			break;
		case "Shield":
			if(!_isUtilities){
				Debug.Log("store Iab");
				PrivadorStore.GetInstance().purchase(PrivadorStore.GetInstance().m_android_products[1]);
			}
			else{
				if(Coins >= 50){
					int currentShieldCount = SingleTon<SaveManager>.Instance.GetInt ("ShieldCount");
					currentShieldCount++;
					SingleTon<SaveManager>.Instance.SetInt ("ShieldCount", currentShieldCount);
					_shieldNo.text = currentShieldCount.ToString ();
					Coins -= 50;
					SingleTon<SaveManager>.Instance.SetInt("TotalCoins",Coins);
				}
				else{
					UIPopUpManager.Instance.ShowPopup("Insufficient Coins");
				}
			}
			break;
		case "Arrows":
			if(!_isUtilities){
				Debug.Log("store Iab");
				PrivadorStore.GetInstance().purchase(PrivadorStore.GetInstance().m_android_products[2]);
			}
			else{
				if(Coins >= 50){
					int currentArrowsCount = SingleTon<SaveManager>.Instance.GetInt ("ArrowsCount");
					currentArrowsCount++;
					SingleTon<SaveManager>.Instance.SetInt ("ArrowsCount", currentArrowsCount);
					_arrowNo.text = currentArrowsCount.ToString ();
					Coins -= 50;
					SingleTon<SaveManager>.Instance.SetInt("TotalCoins",Coins);
				}
				else{
					UIPopUpManager.Instance.ShowPopup("Insufficient Coins");
				}
			}
			break;
		case "Brigade":
			if(!_isUtilities){
				Debug.Log("store Iab");
				PrivadorStore.GetInstance().purchase(PrivadorStore.GetInstance().m_android_products[3]);
			}
			else{
				if(Coins >= 50){
					int currentBrigadeCount = SingleTon<SaveManager>.Instance.GetInt ("brigadeCount");
					currentBrigadeCount++;
					SingleTon<SaveManager>.Instance.SetInt ("brigadeCount", currentBrigadeCount);
					_brigadeNo.text = currentBrigadeCount.ToString ();
					Coins -= 50;
					SingleTon<SaveManager>.Instance.SetInt("TotalCoins",Coins);
				}
				else{
					UIPopUpManager.Instance.ShowPopup("Insufficient Coins");
				}
			}
			break;
		case "Coins":
			// The final _isUtilities comes from the label test below: a "Store" label flips to the
			// coin-pack face and any other label flips to the item face.
			_isUtilities = false;
			_isDetailsSet = false;
			if (_buttonText == "Store") {
				_isUtilities = false;
			} else {
				_isUtilities = true;
			}
			// Resetting the angles and _isDetailsSet lets each click run a full new flip and one
			// new face swap.
			rotate = true;
			from = new Vector3 (0, 0, 0);
			to = new Vector3 (360, 0, 0);
			break;
		
		case "POP_UP_CLOSE":
		case "POP_UP_NO":
			Debug.Log("pop up no");
			// Close and No share this case, and each destroys the UIPopup that contains the
			// pressed button.
			EventSystem.current.currentSelectedGameObject.GetComponentInParent<UIPopup>().DestroyPopup();
			break;
		case "POP_UP_YES":
			UIPopUpManager.Instance.ShowPopup(Privador.UI.Enums.UIPopupType.Info, "Test PopUp 2", "Second PopUp");
			break;
		}
	}
	
	/// <summary>
	/// Turns the four panels into coin packs with their prices and icons from _storeImg, which
	/// needs at least four sprites. It also sets the toggle label to "Utilities", so the next flip
	/// goes back to the items.
	/// </summary>
	private void ToGoogleStore() {
		_isDetailsSet = true;
		_buttonText = "Utilities";
		_cannonNo.text = SingleTon<SaveManager>.Instance.GetInt ("CannonCount").ToString ();
		_shieldNo.text = SingleTon<SaveManager>.Instance.GetInt ("ShieldCount").ToString ();
		_arrowNo.text = SingleTon<SaveManager>.Instance.GetInt ("ArrowsCount").ToString ();
		_brigadeNo.text = SingleTon<SaveManager>.Instance.GetInt ("brigadeCount").ToString ();
		transform.FindChild ("BG/Coins/Text").GetComponent<Text>().text = _buttonText;
		transform.FindChild ("BG/CannonBallBg/CannonBallImg").GetComponent<Image>().overrideSprite = _storeImg[0];
		transform.FindChild ("BG/CannonBallBg/Text").GetComponent<Text> ().text = "Get 250 Coins";
		transform.FindChild ("BG/CannonBallBg/CannonBall/50Coins").GetComponent<Text> ().text = "$0.99";
		transform.FindChild ("BG/ShieldBg/shieldImg").GetComponent<Image>().overrideSprite = _storeImg[1];
		transform.FindChild ("BG/ShieldBg/Text").GetComponent<Text> ().text = "Get 550 Coins";
		transform.FindChild ("BG/ShieldBg/Shield/50Coins").GetComponent<Text> ().text = "$1.99";
		transform.FindChild ("BG/ArrowsBg/ArrowsImg").GetComponent<Image>().overrideSprite = _storeImg[2];
		transform.FindChild ("BG/ArrowsBg/Text").GetComponent<Text> ().text = "Get 900 Coins";
		transform.FindChild ("BG/ArrowsBg/Arrows/50Coins").GetComponent<Text> ().text = "$2.99";
		transform.FindChild ("BG/BrigadeBg/BrigadeImg").GetComponent<Image>().overrideSprite = _storeImg[3];
		transform.FindChild ("BG/BrigadeBg/Text").GetComponent<Text> ().text = "Get 1650 Coins";
		transform.FindChild ("BG/BrigadeBg/Brigade/50Coins").GetComponent<Text> ().text = "$4.99";
	}
	
	/// <summary>
	/// Turns the four panels back into 50-coin items with icons from _utilitiesImg, which needs at
	/// least four sprites. It also sets the toggle label to "Store".
	/// </summary>
	public void ToUtilities() {
		_isDetailsSet = true;
		_buttonText = "Store";
		transform.FindChild ("BG/Coins/Text").GetComponent<Text>().text = _buttonText;
		_cannonNo.text = string.Empty;
		_shieldNo.text = string.Empty;
		_arrowNo.text = string.Empty;
		_brigadeNo.text = string.Empty;
		transform.FindChild ("BG/CannonBallBg/CannonBallImg").GetComponent<Image>().overrideSprite = _utilitiesImg[0];
		transform.FindChild ("BG/CannonBallBg/Text").GetComponent<Text> ().text = "CANNON BALLS";
		transform.FindChild ("BG/CannonBallBg/CannonBall/50Coins").GetComponent<Text> ().text = "50 COINS";
		transform.FindChild ("BG/ShieldBg/shieldImg").GetComponent<Image>().overrideSprite = _utilitiesImg[1];
		transform.FindChild ("BG/ShieldBg/Text").GetComponent<Text> ().text = "SHIELDS";
		transform.FindChild ("BG/ShieldBg/Shield/50Coins").GetComponent<Text> ().text = "50 COINS";
		transform.FindChild ("BG/ArrowsBg/ArrowsImg").GetComponent<Image>().overrideSprite = _utilitiesImg[2];
		transform.FindChild ("BG/ArrowsBg/Text").GetComponent<Text> ().text = "MULTIPLE ARROWS";
		transform.FindChild ("BG/ArrowsBg/Arrows/50Coins").GetComponent<Text> ().text = "50 COINS";
		transform.FindChild ("BG/BrigadeBg/BrigadeImg").GetComponent<Image>().overrideSprite = _utilitiesImg[3];
		transform.FindChild ("BG/BrigadeBg/Text").GetComponent<Text> ().text = "ELEPHANT BRIGADE";
		transform.FindChild ("BG/BrigadeBg/Brigade/50Coins").GetComponent<Text> ().text = "50 COINS";
	}
}
