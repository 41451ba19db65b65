/*
 * Plays the serialized clip through the main camera's AudioSource each time the sibling Button is
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
[DisallowMultipleComponent]
public class ButtonClickSound : MonoBehaviour
{
    [SerializeField]
    protected AudioClip soundEffect;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(onClickButton);
    }

    void onClickButton()
    {
        // Nothing plays when the main camera has no AudioSource.
        AudioSource audioSource = Camera.main.GetComponent<AudioSource>();
        if (audioSource != null)
        {
            audioSource.PlayOneShot(soundEffect);
        }
    }
}
