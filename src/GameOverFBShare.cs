/*
 * Wires the game-over share panel: Start builds the share text from the level's kill count and
 * gives every child button one click handler. That handler plays a click sound and acts on the
 * name of the selected object: Share posts the link, title and text, Invite sends a friend request
 * and Back hides the panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Privador;

public class GameOverFBShare : MonoBehaviour 
{
	private static string _fbGameOverLink = "http://www.games.example/Ashoka/social.php?action=twitter";
	private static string _fbGameOverName = "Chakravartin Ashoka: The Game";
    private static string _FbGameOverDesc;

	void Start () 
    {
        string numOfEnemies = LevelManager.Instance.NoOfKills.ToString();
        // Static and rebuilt on each Start, e.g. 12 kills puts 12 into the sentence.
        _FbGameOverDesc = "  I just killed " + numOfEnemies + " enemies in my battle playing as Ashoka: The Warrior.";

        Debug.Log("fb message" + _FbGameOverDesc);

        Button[] allButtons = GetComponentsInChildren<Button>();
        if (allButtons.Length > 0)
        {
            foreach (Button btn in allButtons)
            {
                btn.onClick.AddListener(() => OnClick());
            }
        }
	}
	
	void Update () 
    {
	
	}

    private void OnClick()
    {
        AudioManager.Instance.Play(AudioClipContainer.Instance.MenuClick, Camera.main.transform);
        // The selected object's name picks the action, so a button with any other name only plays
        // the sound.
        switch (EventSystem.current.currentSelectedGameObject.name)
        {
            case ("Share"):
                PrivadorPlugin.PrivadorFb.GetInstance().FbShare(_fbGameOverLink, _fbGameOverName, _FbGameOverDesc);
                break;
            case ("Invite"):
                PrivadorPlugin.PrivadorFb.GetInstance().FbFriendRequest();
                break;
            case ("Back"):
                gameObject.SetActive(false);
                break;
        }
    }
}
