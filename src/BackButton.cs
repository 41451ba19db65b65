/*
 * Makes the Escape key, which is also the Android back button, click the attached Button, and
 * quits when a given panel is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackButton : MonoBehaviour
{
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            GetComponent<Button>().onClick.Invoke();
        }
    }

    public void QuitGame(GameObject panel)
    {
        if (panel.activeSelf)
        {
            Application.Quit();
        }
    }
}
