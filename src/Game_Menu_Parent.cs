/*
 * Detaches the menu from its parent and hides it on Awake. It then reattaches the menu to the
 * original parent while enabled and detaches it again when disabled, with both steps deferred
 * through Invoke rather than done inside the callbacks.
 */
using UnityEngine;
using XboxCtrlrInput;

public class Game_Menu_Parent : MonoBehaviour {


    Transform myParent;
    bool visibleOnStart;

	void Awake () {

        myParent = transform.parent;
        transform.SetParent(null, false);
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        Invoke(StaticStrings.Strings.SetParentOriginal, 0);
    }

    void OnDisable()
    {
        Invoke(StaticStrings.Strings.SetParentClear, 0);
    }

    void SetParentOriginal()
    {
        transform.SetParent(myParent,false);
    }

    void SetParentClear()
    {
        transform.SetParent(null ,false);
    }
}
