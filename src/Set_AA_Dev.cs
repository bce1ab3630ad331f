/*
 * Cycles anti-aliasing through 0, 2, 4 and 8 samples and reports each change via Information. The
 * table and current index are static, shared by all instances, and each instance's constructor
 * rebuilds the same table.
 */
using UnityEngine;
using UnityEngine.UI;

public class Set_AA_Dev : MonoBehaviour {

    public static int[] aaLevel = null;
    public static int currentAaLevel;

    public Set_AA_Dev()
    {
        aaLevel = new int[4];
        aaLevel[0] = 0;
        aaLevel[1] = 2;
        aaLevel[2] = 4;
        aaLevel[3] = 8;
    }

    void Start()
    {     
        QualitySettings.antiAliasing = aaLevel[currentAaLevel];
    }

	public void Change()
    {
        currentAaLevel++;

        // Wraps from the last entry back to 0, so 8 samples is followed by none.
        if (currentAaLevel >= aaLevel.Length)
        {
            currentAaLevel = 0;
        }

        QualitySettings.antiAliasing = aaLevel[currentAaLevel];

       Information.information.Info("Antialiasing set to:" +Set_AA_Dev.aaLevel[currentAaLevel]);
    }
}
