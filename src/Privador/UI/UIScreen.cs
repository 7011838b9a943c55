using UnityEngine;
using UnityEngine.UI;

namespace Privador.UI
{
	/// <summary>
	/// Base of the menu screens: every child button, hidden ones too, calls OnClick, which plays
	/// the menu click; subclasses tell the buttons apart by the selected object's name.
	/// </summary>
	public class UIScreen : MonoBehaviour
	{
		public virtual void Awake()
		{
			Button[] buttons = GetComponentsInChildren<Button>(true);
			foreach (Button button in buttons)
			{
				button.onClick.AddListener(() => { OnClick(); });
			}
		}

		public virtual void OnClick()
		{
			SingleTon<AudioManager>.Instance.Play(AudioClipContainer.Instance.MenuClick, Camera.main.transform);
		}

		public virtual void Update()
		{
		}
	}
}
