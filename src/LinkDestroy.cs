/*
 * When this object is destroyed at near-normal time scale, it plays an objective sound if gameplay
 * UI exists and destroys linked objects.
 */
using UnityEngine;

public class LinkDestroy : MonoBehaviour
{
	[SerializeField]
	private GameObject[] linkedObject;

	private void OnDestroy()
	{
		// Below 0.9, such as a time scale of 0, no sound plays and the linked objects are left in
		// place.
		if (Time.timeScale >= 0.9f)
		{
			if (PhotonNetworkManager.photonNetworkManager.MENU_GAMEPLAY != null)
			{
				UI_Sounds.uiSounds.ObjectiveDestroyed();
			}
			for (int i = 0; i < linkedObject.Length; i++)
			{
				// Skips empty slots and objects that are already destroyed.
				if (linkedObject[i] != null)
				{
					Destroy(linkedObject[i]);
				}
			}
		}
	}
}
