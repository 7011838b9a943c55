// A plain stand-in of UnityEngine.EventSystems.EventSystem for running the game's scripts on .NET. A click
// (Engine.Click) selects the button's GameObject, then invokes its onClick.
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }

        void Awake() { if (current == null) current = this; }

        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

        /// <summary>True when that finger's current touch lies inside an active Button's or Image's rect.</summary>
        public bool IsPointerOverGameObject(int pointerId) { return Engine.PointerOverUI(pointerId); }
    }
}
