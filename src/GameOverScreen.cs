/*
 * Drives the game-over screen. In Start, and again each time it is enabled, it finds the kill and
 * coin count labels and two sub-screens among its children, fills the labels from LevelManager and
 * sets the game state to EndGame. Every child Button routes to one OnClick that branches on the
 * selected object's name: return to the menu, restart, toggle the share or respawn panels, or open
 * a share URL. On enable, the Respawn button is disabled and hidden once the player has both
 * revived with coins and been shown a video ad.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Privador;
using PrivadorPlugin;

/// <summary>
/// Game Over Screen UI functionalities
/// </summary>
public class GameOverScreen : SingleTon<GameOverScreen>
{
    static string _TwitterURL = "http://social.example/share.php?action=twitter";
    Text _noOfKills;
    Text _noOfCoins;

    GameObject _fbShareScreen;
    GameObject _reSpawn;

    void Start()
    {
        Button[] buttons = GetComponentsInChildren<Button>();
        if (buttons.Length > 0)
        {
            foreach (Button button in buttons)
            {
                // Each listener calls the same OnClick, which identifies the button later by its
                // name.
                button.onClick.AddListener(() => { OnClick(); });
            }
        }

        // UI Info
        _noOfKills = GlobalHelper.FindChildGameObject(transform, "NumberOfKills", true).transform.FindChild("Count").GetComponent<Text>();
        _noOfCoins = GlobalHelper.FindChildGameObject(transform, "Coins", true).transform.FindChild("Count").GetComponent<Text>();
        _fbShareScreen = GlobalHelper.FindChildGameObject(transform, "FbShareScreen", true);
        _reSpawn = GlobalHelper.FindChildGameObject(transform, "RespawnScreen", true);

        // Update UI infor
        if (_noOfKills != null)
        {
            _noOfKills.text = LevelManager.Instance.NoOfKills.ToString();
        }

        if (_noOfCoins != null)
        {
            _noOfCoins.text = LevelManager.Instance.NoOfCoins.ToString();
        }

        GameManager.Instance.SetGameState(GameManager.GameState.EndGame);
    }

    /// <summary>
    /// Repeats Start's lookup and refresh so the counts are current every time the screen is shown
    /// again, not only the first time; the revive check below runs only here.
    /// </summary>
    void OnEnable()
    {
        // UI Info
        _noOfKills = GlobalHelper.FindChildGameObject(transform, "NumberOfKills", true).transform.FindChild("Count").GetComponent<Text>();
        _noOfCoins = GlobalHelper.FindChildGameObject(transform, "Coins", true).transform.FindChild("Count").GetComponent<Text>();
        _fbShareScreen = GlobalHelper.FindChildGameObject(transform, "FbShareScreen", true);
        _reSpawn = GlobalHelper.FindChildGameObject(transform, "RespawnScreen", true);

        // Update UI infor
        if (_noOfKills != null)
        {
            _noOfKills.text = LevelManager.Instance.NoOfKills.ToString();
        }

        if (_noOfCoins != null)
        {
            _noOfCoins.text = LevelManager.Instance.NoOfCoins.ToString();
        }

        GameManager.Instance.SetGameState(GameManager.GameState.EndGame);

        bool coinsRevive = GameManager.Instance.GetPlayer().GetComponent<Player>().RevivedUsingCoins;
        bool videoRevive = GameManager.Instance.GetPlayer().GetComponent<Player>().VideoAdsShown;

        // Respawn is removed only when both revive options are used up; with either one still
        // unused, the button stays.
        if (coinsRevive && videoRevive)
        {
            GameObject respawn = GlobalHelper.FindChildGameObject(transform, "Respawn", true);
            respawn.GetComponent<Button>().interactable = false;
            respawn.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnClick()
    {
        AudioManager.Instance.Play(AudioClipContainer.Instance.MenuClick, Camera.main.transform);

        // Names other than the five cases below only play the click sound.
        switch (EventSystem.current.currentSelectedGameObject.name)
        {
            case "Mainmenu":
                GameManager.Instance.LoadLevel("LoadingScreen");
                SaveManager.Instance.SetInt("LevelToLoad", 0);
                PrivadorAds.GetInstance().ShowInterstitial();
                break;
            case "Restart":
                GameManager.Instance.RestartLevel();
                break;
            case "Facebook":
                Debug.Log("facebook Share");
                // Toggles, so a second press on Facebook closes the share screen again.
                _fbShareScreen.SetActive(!_fbShareScreen.activeSelf);
                break;
            case "Twitter":
                Debug.Log("twitter Share");
                Application.OpenURL(_TwitterURL);
                break;
            case "Respawn":
                // Also a toggle: pressing Respawn again hides the respawn screen.
                _reSpawn.SetActive(!_reSpawn.activeSelf);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Hides the whole game-over screen, so OnEnable runs its refresh again the next time it is
    /// shown.
    /// </summary>
    public void DisableScreen()
    {
        this.gameObject.SetActive(false);
    }
}
