/*
 * Cycles VR render scale through the renderScale entries, applying the current one before
 * advancing. Start applies the first pick, and with three entries indices go 0, 1, 2, 0, and so
 * on.
 */
using UnityEngine;
using UnityEngine.VR;

public class Set_RenderScale_Dev : MonoBehaviour {

    public float[] renderScale;
    public int currentrenderScale;
    
	void Start () {
        Change();
	}

    public void Change()
    {

        VRSettings.renderScale = renderScale[currentrenderScale];
        Information.information.Info("RenderScale set to:" + renderScale[currentrenderScale]);

        currentrenderScale++;

        if (currentrenderScale >= renderScale.Length)
        {
            currentrenderScale = 0;
        }
    }



}
