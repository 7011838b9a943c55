/*
 * Pause screen that pauses the game whenever it is activated. Each button click plays the
 * MenuClick sound and then, by the button's name, resumes play, opens a confirmation box or
 * restarts the level.
 */
using UnityEngine;
using UnityEngine.UI;
using Privador;

    public class PauseMenu : MonoBehaviour
    {

        public GameObject ConfirmationMsgBox;

        void OnEnable()
        {
            // Runs on every activation, so showing the menu from the HUD's Pause button always
            // pauses.
            GameManager.Instance.Pause(true);
        }

        void Start()
        {
            // Only buttons active at Start receive the listener.
            Button[] buttons = GetComponentsInChildren<Button>();
            if (buttons.Length > 0)
            {
                foreach (Button button in buttons)
                {
                    button.onClick.AddListener(()=>{OnClick();});                   
                }
            }
        }


        public void OnClick()
        {
            // The click sound plays before the name check, so every button sounds, even one with
            // no case.
            SingleTon<AudioManager>.Instance.Play(AudioClipContainer.Instance.MenuClick, Camera.main.transform);
            string name = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name;

            switch (name)
            {
                case "Resume":
                    {
                        if (GameManager.Instance != null)
                        {
                            GameManager.Instance.Pause(false);
                        }
                        // Unpauses before hiding; the next activation pauses again through
                        // OnEnable.
                        gameObject.SetActive(false);
                    }
                    break;
                case "MainMenu":
                    {
                        
                        // MainMenu does not leave the scene here; it only shows
                        // ConfirmationMsgBox, or logs when that field is unassigned.
                        if (ConfirmationMsgBox != null)
                        {
                            ConfirmationMsgBox.SetActive (true);
                        }
                        else
                        {
                            Debug.Log("confirmation msg box entry not assigned");
                        }
                    }
                    break;
                case "Restart":
                    {
                       GameManager.Instance.RestartLevel();
                    }
                    break;
            }
        }
    }
