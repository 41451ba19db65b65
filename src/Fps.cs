/*
 * Shows the frame rate on a Text about once per second, measured from the single frame that
 * crosses the one-second mark.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fps : MonoBehaviour
{
    [SerializeField]
    private Text text;

    private float timer;

    void Update()
    {
        timer += Time.deltaTime;

        if (timer >= 1f)
        {
            float fps = (1f / Time.deltaTime);
            text.text = fps.ToString("0.0");
            timer = 0f;
        }
    }
}
