using UnityEngine;

//Simple Scroll Tracks depending on Magnitude of Navigation Agent

public class Scroll_Tracks_NavAgentVelocity : MonoBehaviour {

    /// <summary>
    /// Uses the agent's speed so AI tracks scroll like the player's.
    /// </summary>
    public NavMeshAgent navMeshAgent;
    private Renderer myrenderer;
    [SerializeField]
    private Material materialName;
    private float offset;
    public float multiplier = 1;


    // Use this for initialization
    void Start()
    {
        myrenderer = GetComponent<Renderer>();
        offset = 0;
    }

    // Update is called once per frame
    void Update()
    {
        offset = offset - Time.deltaTime * navMeshAgent.velocity.magnitude * multiplier;
        // Renderer.material is read every frame and returns this object's own material copy.
        myrenderer.material.SetTextureOffset("_MainTex", new Vector2(0, offset));
    }
}
