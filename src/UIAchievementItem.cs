using UnityEngine;
using UnityEngine.UI;

public class UIAchievementItem : MonoBehaviour
{
	public Sprite icon;
	public string title = string.Empty;
	public string description = string.Empty;

	/// <summary>
	/// Inits the achievement with title , description and icon.
	/// </summary>
	/// <param name="title">Title.</param>
	/// <param name="description">Description.</param>
	/// <param name="lockedSprite">Icon shown while locked.</param>
	/// <param name="unlockedSprite">Icon shown once unlocked.</param>
	/// <param name="status">Whether the achievement is unlocked.</param>
	public void Init(string title, string description, Sprite lockedSprite,Sprite unlockedSprite,bool status)
	{
		this.title = title;
		this.description = description;
		// icon always keeps the locked sprite, even when the achievement is unlocked.
		icon = lockedSprite;
		// Assign achievement details.
		Text titleText = GlobalHelper.FindChildGameObject(this.transform, "Title", true).GetComponent<Text>();
		Text descriptionText = GlobalHelper.FindChildGameObject(this.transform, "Description", true).GetComponent<Text>();
		Image iconImage = GlobalHelper.FindChildGameObject(this.transform, "Icon", true).GetComponent<Image>();
		
		titleText.text = this.title;
		descriptionText.text = this.description;
		// A null sprite leaves the Icon image as set in the prefab. When unlocked, a non-null
		// unlocked sprite replaces the locked one.
		if(lockedSprite != null)
			iconImage.sprite = lockedSprite;

		// Unlocked items are marked by yellow text. Locked items keep the prefab's colours.
		if (status) {
			titleText.color = Color.yellow;
			descriptionText.color = Color.yellow;
			
			if(unlockedSprite != null)
				iconImage.sprite = unlockedSprite;
		}
	}
}
