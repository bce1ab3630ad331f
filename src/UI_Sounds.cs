/*
 * Each menu event puts its own clip on the one shared AudioSource and starts it, so a new sound
 * cuts off the one already playing, and StopAudio silences it. The instance that woke last is
 * reached through the static uiSounds.
 */
using UnityEngine;

/// <summary>
/// Plays the menu sounds, one clip per event, on this object's AudioSource.
/// </summary>
public class UI_Sounds : MonoBehaviour
{
    public static UI_Sounds uiSounds;

    [SerializeField] private AudioClip selectClip;
    [SerializeField] private AudioClip selectUnitClip;
    [SerializeField] private AudioClip unitSelectedClip;
    [SerializeField] private AudioClip selectAreaClip;
    [SerializeField] private AudioClip areaSelectedClip;
    [SerializeField] private AudioClip highlightClip;
    [SerializeField] private AudioClip objectiveDestroyedClip;
    [SerializeField] private AudioClip readyClip;

    private AudioSource audioSource;

    void Awake()
    {
        uiSounds = this;
        audioSource = GetComponent<AudioSource>();
    }

    public void Select()
    {
        PlayClip(selectClip);
    }

    public void SelectUnit()
    {
        PlayClip(selectUnitClip);
    }

    public void UnitSelected()
    {
        PlayClip(unitSelectedClip);
    }

    public void SelectArea()
    {
        PlayClip(selectAreaClip);
    }

    public void AreaSelected()
    {
        PlayClip(areaSelectedClip);
    }

    public void Highlight()
    {
        PlayClip(highlightClip);
    }

    public void ObjectiveDestroyed()
    {
        PlayClip(objectiveDestroyedClip);
    }

    public void Ready()
    {
        PlayClip(readyClip);
    }

    public void StopAudio()
    {
        audioSource.Stop();
    }

    void PlayClip(AudioClip clip)
    {
        // Play after setting the clip starts from the beginning, even when the same clip is
        // already playing.
        audioSource.clip = clip;
        audioSource.Play();
    }
}
