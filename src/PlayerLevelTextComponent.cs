/*
 * Shows the stored player level in the sibling Text, set once in Awake and then updated from the
 * level-changed event while enabled.
 */
using Telsafen.Kepler.Client.Storage;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
[DisallowMultipleComponent]
public class PlayerLevelTextComponent : MonoBehaviour
{
    private Text text;

    private void Awake()
    {
        this.text = base.GetComponent<Text>();
        this.onLevelChanged(GameplayStorage.PlayerLevel);
    }

    private void OnEnable()
    {
        // Paired with the removal in OnDisable, so a disabled object gets no updates.
        GameplayStorage.LevelChangedEvent.AddListener(this.onLevelChanged);
    }

    private void onLevelChanged(int value)
    {
        this.text.text = value.ToString();
    }

    private void OnDisable()
    {
        GameplayStorage.LevelChangedEvent.RemoveListener(this.onLevelChanged);
    }
}
