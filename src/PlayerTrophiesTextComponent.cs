/*
 * Shows the stored trophy count in the sibling Text, set once in Awake and then updated from the
 * trophies-changed event while enabled.
 */
using Telsafen.Kepler.Client.Storage;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
[DisallowMultipleComponent]
public class PlayerTrophiesTextComponent : MonoBehaviour
{
    private Text text;

    private void Awake()
    {
        this.text = base.GetComponent<Text>();
        this.onTrophiesChanged(GameplayStorage.Trophies);
    }

    private void OnEnable()
    {
        // Paired with the removal in OnDisable, so a disabled object gets no updates.
        GameplayStorage.TrophiesChangedEvent.AddListener(this.onTrophiesChanged);
    }

    private void onTrophiesChanged(int value)
    {
        this.text.text = value.ToString();
    }

    private void OnDisable()
    {
        GameplayStorage.TrophiesChangedEvent.RemoveListener(this.onTrophiesChanged);
    }
}
