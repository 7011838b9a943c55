using UnityEngine;
using UnityEngine.UI;
using Privador.UI.Enums;

namespace Privador.UI
{
	/// <summary>
	/// Shows a popup (the prefab at POPUP_PREFAB_PATH) under the current screen. The prefab needs
	/// Text children "Title" and "Message" and buttons POP_UP_CLOSE, POP_UP_YES and POP_UP_NO.
	/// </summary>
	public class UIPopUpManager : SingleTon<UIPopUpManager>
	{
		public const string POPUP_PREFAB_PATH = "UI/PopUp";

		public void ShowPopup(string message)
		{
			ShowPopup(UIPopupType.Info, string.Empty, message);
		}

		/// <summary>
		/// Only the buttons of the type are shown. The screen hooked its buttons in Awake, before
		/// the popup existed, so the popup's buttons are hooked to its OnClick here.
		/// </summary>
		public void ShowPopup(UIPopupType type, string title, string message)
		{
			UIScreen screen = FindObjectOfType<UIScreen>();
			GameObject popup = Instantiate(Resources.Load(POPUP_PREFAB_PATH), Vector3.zero, Quaternion.identity) as GameObject;
			GlobalHelper.GetOrAddComponent<UIPopup>(popup.transform);

			if (screen != null)
			{
				popup.transform.parent = screen.transform;
				popup.transform.localPosition = Vector3.zero;
			}

			SetText(popup, "Title", title);
			SetText(popup, "Message", message);
			SetButton(popup, "POP_UP_CLOSE", type == UIPopupType.Info);
			SetButton(popup, "POP_UP_YES", type == UIPopupType.Question);
			SetButton(popup, "POP_UP_NO", type == UIPopupType.Question);

			if (screen != null)
			{
				Button[] buttons = popup.GetComponentsInChildren<Button>(true);
				foreach (Button button in buttons)
				{
					button.onClick.AddListener(() => { screen.OnClick(); });
				}
			}
		}

		void SetText(GameObject popup, string name, string text)
		{
			GameObject child = GlobalHelper.FindChildGameObject(popup.transform, name, true);
			if (child != null)
			{
				child.GetComponent<Text>().text = text;
			}
		}

		void SetButton(GameObject popup, string name, bool show)
		{
			GameObject child = GlobalHelper.FindChildGameObject(popup.transform, name, true);
			if (child != null)
			{
				child.SetActive(show);
			}
		}
	}
}
