using UnityEngine;

/// <summary>
/// Each frame, this object is placed at CustomShaders.sectionPoint and turned toward the enemy
/// that carries it.
/// </summary>
public class Enemy_3D_Indicator: MonoBehaviour
{
    void  Update ()
    {
        transform.position = CustomShaders.sectionPoint;
	}
	void LateUpdate () 
    {
        transform.rotation = Quaternion.LookRotation(transform.parent.position - CustomShaders.sectionPoint);
    }
}
