/*
 * Turns on depth-texture rendering for this camera on enable, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RenderDepth : MonoBehaviour {
    
	void OnEnable () {
        GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
	}
}
