/*
 * Plays the UI highlight sound when the pointer enters this object, but only while its Button is
 * interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Highlight_Noise_UI : MonoBehaviour
{

    Button button;

    // Use this for initialization
    void Start()
    {
        // Adds a PointerEnter entry at runtime to the EventTrigger already on this object, and the
        // listener casts the generic event data to PointerEventData.
        EventTrigger evtTrigger = GetComponent<EventTrigger>();
        EventTrigger.Entry evt = new EventTrigger.Entry();
        evt.eventID = EventTriggerType.PointerEnter;
        evt.callback.AddListener((data) => { OnPointerEnterDelegate((PointerEventData)data); });
        evtTrigger.triggers.Add(evt);

        button = GetComponent<Button>();
    }

    public void OnPointerEnterDelegate(PointerEventData data)
    {
        if (button.interactable)
        {
            UI_Sounds.uiSounds.Highlight();
        }
    }
}
