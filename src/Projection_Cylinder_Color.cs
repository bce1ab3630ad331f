/*
 * Flashes the two cameras' backgrounds, a global shader colour and the local player's health bar
 * when that player is hit or healed, then restores them after a delay. Start registers the
 * instance as a static singleton, which Player_SyncHealth uses to reach it. Hit and Heal each look
 * up the local player's Player_SyncHealth on first use, apply a colour and schedule Reset, which
 * puts back normalColor and the remembered bar colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class Projection_Cylinder_Color : MonoBehaviour {

    [SerializeField] Color normalColor;
    [SerializeField] Color hitColor;

    [SerializeField] private Camera cameraLeft;
    [SerializeField] private Camera cameraRight;

    public static Projection_Cylinder_Color projectionCylinder;

    private Color healthOriginalColor;
    private Player_SyncHealth playerSyncHealth;

    [SerializeField] private float delay = 0.5f;


    void Start () {
        // White marks the bar colour as not yet captured; the first Hit or Heal replaces it with
        // the bar's real colour.
        healthOriginalColor = Color.white;
        projectionCylinder = this;
        // At this point no Player_SyncHealth is cached, so Reset only sets the shader colour and
        // camera backgrounds.
        Reset();
	}

    public void Heal()
    {
        if (playerSyncHealth == null)
        {
            playerSyncHealth = PhotonNetworkManager.photonNetworkManager.localPlayer.GetComponent<Player_SyncHealth>();
        }

        // Heal flashes with the health bar's current colour rather than a fixed one.
        Shader.SetGlobalColor("_ColorFade", this.playerSyncHealth.healthDisplayImage.color);
        cameraLeft.backgroundColor = this.playerSyncHealth.healthDisplayImage.color;
        cameraRight.backgroundColor = this.playerSyncHealth.healthDisplayImage.color;

        if (playerSyncHealth != null)
        {
            if (healthOriginalColor == Color.white)
                healthOriginalColor = this.playerSyncHealth.healthDisplayImage.color;

            if (playerSyncHealth != null)
                playerSyncHealth.healthDisplayImage.color = this.playerSyncHealth.healthDisplayImage.color;
        }

        // Each call schedules its own Reset delay seconds later; Resets from earlier calls stay
        // pending.
        Invoke("Reset", delay);
    }

    public void Hit()
    {
        if (playerSyncHealth == null)
        {
            playerSyncHealth = PhotonNetworkManager.photonNetworkManager.localPlayer.GetComponent<Player_SyncHealth>();
        }

        Shader.SetGlobalColor("_ColorFade", hitColor);
        cameraLeft.backgroundColor = hitColor;
        cameraRight.backgroundColor = hitColor;

        if (playerSyncHealth != null)
        {
            if (healthOriginalColor == Color.white)
                healthOriginalColor = this.playerSyncHealth.healthDisplayImage.color;

            if (playerSyncHealth != null)
                playerSyncHealth.healthDisplayImage.color = hitColor;
        }

        Invoke("Reset", delay);
    }

    void Reset()
    {
        Shader.SetGlobalColor("_ColorFade", normalColor);
        cameraLeft.backgroundColor = normalColor;
        cameraRight.backgroundColor = normalColor;

        if (playerSyncHealth != null)
        {
            playerSyncHealth.healthDisplayImage.color = healthOriginalColor;
        }
    }
}
