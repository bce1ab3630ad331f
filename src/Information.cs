using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The one-line status message of the menus.
/// </summary>
public class Information : MonoBehaviour
{
    public static Information information;

    private Text text;

    void Awake()
    {
        information = this;
        text = GetComponent<Text>();
    }

    public void Info(string info)
    {
        text.text = info;
    }
}
