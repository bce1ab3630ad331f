// Stand-in for the Unity engine (UI: Text, Image, RawImage, Button, Canvas, EventTrigger and pointer events): plain, it only holds state the game's scripts set and tests read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class PointerEventData : BaseEventData { }

    /// <summary>
    /// Only the five pointer values exist here. Unity's EventTriggerType also has drag, drop,
    /// scroll, select and submit entries after PointerClick.
    /// </summary>
    public enum EventTriggerType { PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4 }

    public class EventTrigger : MonoBehaviour
    {
        public List<Entry> triggers = new List<Entry>();

        public class TriggerEvent
        {
            List<Action<BaseEventData>> listeners = new List<Action<BaseEventData>>();

            public void AddListener(Action<BaseEventData> call) { listeners.Add(call); }

            public void Invoke(BaseEventData data)
            {
                foreach (Action<BaseEventData> call in listeners.ToArray())
                    call(data);
            }
        }

        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }
    }
}
