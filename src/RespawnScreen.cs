/*
 * Revive screen for when the player dies. Awake caches the child objects and routes every child
 * Button, inactive ones included, to OnClick, which branches on the name of the object the
 * EventSystem has selected. OnEnable greys out each revive option already used, reading flags kept
 * on the player's Player component, so the choice carries over to later deaths. Spending 50 saved
 * coins revives the player, sets both flags, unpauses the game and hides this screen and the
 * game-over screen.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Privador;

public class RespawnScreen : SingleTon<RespawnScreen> {
	private int m_TotalCoins;
	private GameObject m_PopUp;
	private GameObject m_Back;
	private GameObject m_GameOver;
	private bool m_videoAd;
	private GameObject m_watchAd;
	private GameObject m_reviveByCoins;
	public Sprite _alpha;
	
	void Awake(){
		m_watchAd = GlobalHelper.FindChildGameObject(transform, "WatchAd", true);
		m_reviveByCoins = GlobalHelper.FindChildGameObject(transform, "ReviveByCoins", true);
		// Read once here; the coin revive branch reads the saved value again before it checks the
		// total.
		m_TotalCoins = SingleTon<SaveManager>.Instance.GetInt("TotalCoins");
		m_PopUp = GlobalHelper.FindChildGameObject(transform, "PopUp", true);
		m_Back = GlobalHelper.FindChildGameObject(transform, "Back", true);
		m_GameOver = GlobalHelper.FindChildGameObject(transform.parent, "RespawnScreen", true);
		Button[] buttonArray = GetComponentsInChildren<Button>(true);
		if(buttonArray.Length > 0)
		{
			foreach(Button button in buttonArray)
			{
				// The lambda does not capture which button fired, so OnClick finds the button from
				// the EventSystem's current selection.
				button.onClick.AddListener(() => OnClick());
				Debug.Log("button name" + button.name);
			}
		}
	}

	void OnEnable(){
		// Sampled on each enable, so the flags set by a coin revive disable the matching buttons
		// the next time this screen opens.
		m_videoAd = SingleTon<GameManager>.Instance.GetPlayer().GetComponent<Privador.Player>().VideoAdsShown;
		Debug.Log("video ad number     " + m_videoAd);
		if(m_videoAd){
			m_watchAd.GetComponent<Button>().interactable = false;
			Debug.Log("interactablity");
		}
		if(SingleTon<GameManager>.Instance.GetPlayer().GetComponent<Privador.Player>().RevivedUsingCoins){
			m_reviveByCoins.GetComponent<Button>().interactable = false;
		}
	}
	public void DisableScreen(){
		gameObject.SetActive(false);
	}
	
	public void OnClick()
	{
		Debug.Log("button select" + EventSystem.current .currentSelectedGameObject.name);
		SingleTon<AudioManager>.Instance.Play(SingleTon<AudioClipContainer>.Instance.MenuClick, Camera.main.transform);
		switch (EventSystem.current.currentSelectedGameObject.name)
		{
		case "WatchAd":
			Debug.Log("watch ads called");

			SingleTon<PrivadorPlugin.PrivadorVideoAds>.Instance.ShowIncentivisedVideoAd();
			///watch ad
			break;
		case "ReviveByCoins":
			// Re-read so coins earned or spent since Awake are counted. For example, 70 saved
			// coins pass the check and leave 20, while 40 coins, or a player who already revived
			// with coins, get the popup instead.
			m_TotalCoins = SingleTon<SaveManager>.Instance.GetInt("TotalCoins");
			if(m_TotalCoins >= 50 && !SingleTon<GameManager>.Instance.GetPlayer().GetComponent<Privador.Player>().RevivedUsingCoins)
			{
				SingleTon<GameManager>.Instance.GetPlayer().GetComponent<PlayerHealth>().Revive();
				SingleTon<GameManager>.Instance.GetPlayer().GetComponent<Privador.Player>().RevivedUsingCoins = true;
				// Setting the ad flag as well makes OnEnable grey out the WatchAd button on the
				// next death, not just the coin button.
				SingleTon<GameManager>.Instance.GetPlayer().GetComponent<Privador.Player>().VideoAdsShown = true;
				m_TotalCoins -= 50;
				SingleTon<SaveManager>.Instance.SetInt("TotalCoins", m_TotalCoins);
				HUDManager.Instance.m_revivePopup = true;
				SingleTon<Privador.GameManager>.Instance.Pause(false);
				gameObject.SetActive(false);
				SingleTon<GameOverScreen>.Instance.DisableScreen();
				SingleTon<GameManager>.Instance.gameState = Privador.GameManager.GameState.InGame;
				EventSystem.current.currentSelectedGameObject.GetComponent<Button>().interactable = false;
			}
			else
			{
				// Back is hidden while the popup is up; the OK case shows it again and closes the
				// popup.
				m_PopUp.SetActive(true);
				m_Back.SetActive(false);
			}
			break;
		case "Back":
			gameObject.SetActive(false);
			break;
		case "OK":
			m_PopUp.SetActive(false);
			m_Back.SetActive(true);
			Debug.Log("ok button");
			break;
		}
	}
}
