/*
 * Quits the application on the frame the Escape key (Android's Back button) is pressed.
 */
using UnityEngine;
public class QuitOnEscapeOrBack : MonoBehaviour
{
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
