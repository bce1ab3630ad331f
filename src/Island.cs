using UnityEngine;

/// <summary>
/// The island map of the campaign stages, shown in stage select.
/// </summary>
public class Island : MonoBehaviour
{
    public static Island instance;

    [SerializeField] private GameObject map;
    [SerializeField] private GameObject[] stageMarkers;

    void Awake()
    {
        instance = this;
    }

    public void Enable()
    {
        map.SetActive(true);
    }

    public void Disable()
    {
        map.SetActive(false);
    }

    public void HighlightStage(int stage)
    {
        // Only the given stage's marker stays active.
        for (int i = 0; i < stageMarkers.Length; i++)
        {
            stageMarkers[i].SetActive(i == stage);
        }
    }
}
