using UnityEngine;

namespace Privador.UI
{
	/// <summary>
	/// On the root of a popup shown by UIPopUpManager.
	/// </summary>
	public class UIPopup : MonoBehaviour
	{
		public void DestroyPopup()
		{
			Destroy(gameObject);
		}
	}
}
