/*
 * Wires every child Button of a confirmation dialog to one click handler. The handler plays a
 * click sound and acts on the clicked button's name: "No" hides the dialog, while "Yes" loads the
 * loading screen, saves 0 as the level to load and shows an interstitial ad.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Privador;
using PrivadorPlugin;

/// <summary>
/// Controls all the functionalities of the ConfirmationMsg object
/// </summary>
public class ConfirmationMsg : MonoBehaviour
{
    void OnEnable()
    {
        
    }

    // Use this for initialization
    void Start()
    {
        Button[] buttons = GetComponentsInChildren<Button>();
        if (buttons.Length > 0)
        {
            foreach (Button button in buttons)
            {
                button.onClick.AddListener(() => { OnClick(); });
            }
        }
    }

    public void OnClick()
    {
        AudioManager.Instance.Play(AudioClipContainer.Instance.MenuClick, Camera.main.transform);

        // All buttons share this handler, so they are told apart by the selected object's name;
        // any other name does nothing beyond the sound.
        switch (EventSystem.current.currentSelectedGameObject.name)
        {
            case "No":
                this.gameObject.SetActive(false);
                break;
            case "Yes":
                GameManager.Instance.LoadLevel("LoadingScreen");
                SaveManager.Instance.SetInt("LevelToLoad", 0);
                PrivadorAds.GetInstance().ShowInterstitial();
                break;
            default:
                break;
        }
    }
}
