// A plain stand-in of UnityEngine.UI (Graphic, Text, Image, Selectable, Button) for running the game's scripts on .NET.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour { public Color color = Color.white; }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        Sprite overrideSpr;
        public Sprite overrideSprite { get { return overrideSpr != null ? overrideSpr : sprite; } set { overrideSpr = value; } }
    }

    public class Selectable : Behaviour { public bool interactable = true; }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}
