/*
 * Forwards a stage number to Island's HighlightStage when an Island instance exists.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HighlightStage : MonoBehaviour
{
    public void Highlight(int stage)
    {

        if (Island.instance != null)
        {
            Island.instance.HighlightStage(stage);
        }

    }

}
