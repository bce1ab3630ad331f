/*
 * Labels a networked player with its PhotonView owner's name and keeps the label turned toward the
 * camera. In offline mode the label object is deactivated at start.
 */
using UnityEngine;

public class FaceCameraOculusID : MonoBehaviour
{

    private TextMesh textMesh;

    [SerializeField] private PhotonView photonView;
    // Use this for initialization
    void Start()
    {

        if (PhotonNetwork.offlineMode)
        {
            gameObject.SetActive(false);
        }

        textMesh = GetComponent<TextMesh>();
        textMesh.text = photonView.owner.name;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        transform.rotation = Quaternion.LookRotation(transform.position - CameraPosition.cameraPosition);
    }
}
