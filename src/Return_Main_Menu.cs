/*
 * Declares only an empty Update, so attaching it adds no behaviour.
 */
using UnityEngine;

public class Return_Main_Menu : MonoBehaviour {


	void Update () {
	}
}
