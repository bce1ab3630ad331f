using UnityEngine;

//Simple Scroll Tracks depending on Magnitude of Mech Velocity

public class Scroll_Tracks : MonoBehaviour
{
    public MechPlayerController mechPlayerController;
    [SerializeField]
    private Material materialName;
    private float offset;
    public float multiplier = 1;


    void Start()
    {
        // Renderer.material returns a per-object copy, so scrolling affects only this track.
        materialName = gameObject.GetComponent<Renderer>().material;
        offset = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // Scrolls against motion, faster the faster the mech moves.
        offset = offset - Time.deltaTime * mechPlayerController.velocity * multiplier;
        materialName.SetTextureOffset("_MainTex", new Vector2(0, offset));
    }
}
