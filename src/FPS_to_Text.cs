/*
 * Writes a smoothed frame time in milliseconds and the matching frames per second into this
 * object's Text every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPS_to_Text : MonoBehaviour
{


    float deltaTime = 0.0f;
    Text textBox;

    // Use this for initialization
    void Start()
    {
        textBox = gameObject.GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {

        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms\n{1:0.} fps", msec, fps);
        // Smoothing runs after the string is built, so the text shows the average as it stood
        // before this frame.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;

        textBox.text = text;
    }
}
