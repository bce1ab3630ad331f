/*
 * Does the same pairwise queue assignment as SetRenderQueue, but every frame, so queue values
 * edited in the inspector take effect at once.
 */
using UnityEngine;
using UnityEngine.VR;

[AddComponentMenu("Rendering/SetRenderQueueDebug")]
public class SetRenderQueueDebug : MonoBehaviour {

    [SerializeField]
    protected int[] m_queues = new int[] { 3000 };

    protected void Update()
    {
        Material[] materials = GetComponent<Renderer>().materials;
        for (int i = 0; i < materials.Length && i < m_queues.Length; ++i)
        {
            materials[i].renderQueue = m_queues[i];
        }
    }


}
