/*
 * Raises a UI Image's alpha by speed per unscaled second and wraps it back to min once it passes
 * max, giving a repeating sawtooth glow.
 */
using UnityEngine;
using UnityEngine.UI;

public class Glow_Blink : MonoBehaviour {

    private Image image;

    Color color;

    [SerializeField] private float speed = 0.4f;
    [SerializeField] private float min = 0.5f;
    [SerializeField] private float max = 0.8f;

	// Use this for initialization

    void OnEnable()
    {
        image = transform.gameObject.GetComponent<Image>();
    }
	
	// Update is called once per frame
	void Update () {
        color = image.color;
        color.a = color.a + (Time.unscaledDeltaTime * speed);

        // With the defaults 0.4, 0.5 and 0.8, one ramp takes about 0.3 / 0.4 = 0.75 seconds.
        if (color.a > max)
        {
            color.a = min;
        }

        image.color = color;
    }
}
