/*
 * Exactly one of three view objects is kept active: each mode method sets all three, so they can
 * be called in any order, and MenuCloseMode hides them all. The instance that woke last is reached
 * through the static touchCamera.
 */
using UnityEngine;

/// <summary>
/// Switches between the menu, game and map views; only one is active at a time.
/// </summary>
public class Touch_Camera : MonoBehaviour
{
    public static Touch_Camera touchCamera;

    [SerializeField] private GameObject menuView;
    [SerializeField] private GameObject gameView;
    [SerializeField] private GameObject mapView;

    void Awake()
    {
        touchCamera = this;
    }

    public void MenuMode()
    {
        menuView.SetActive(true);
        gameView.SetActive(false);
        mapView.SetActive(false);
    }

    public void GameMode()
    {
        menuView.SetActive(false);
        gameView.SetActive(true);
        mapView.SetActive(false);
    }

    public void MapMode()
    {
        menuView.SetActive(false);
        gameView.SetActive(false);
        mapView.SetActive(true);
    }

    public void MenuCloseMode()
    {
        menuView.SetActive(false);
        gameView.SetActive(false);
        mapView.SetActive(false);
    }
}
