/*
 * Binds a Toggle to the stored high-quality graphics flag. The toggle starts from the stored
 * value, and each change applies the matching Unity quality level and saves the choice.
 */
using Telsafen.Kepler.Client.Storage;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
[DisallowMultipleComponent]
public class GraphicsQualityToggle : MonoBehaviour
{
    /// <summary>
    /// The enum values double as quality-level indices: Low is level 0 and High is level 1 in
    /// QualitySettings.
    /// </summary>
    public enum Quality
    {
        Low,
        High
    }

    private void Start()
    {
        Toggle toggle = base.GetComponent<Toggle>();
        // Set before the listener is added, so the initial value does not call SetQuality.
        toggle.isOn = GameplayStorage.UseHighQualityGraphics;
        toggle.onValueChanged.AddListener(this.onToggleValueChanged);
    }

    private void onToggleValueChanged(bool isOn)
    {
        if (isOn)
        {
            this.SetQuality(GraphicsQualityToggle.Quality.High);
        }
        else
        {
            this.SetQuality(GraphicsQualityToggle.Quality.Low);
        }
    }

    public void SetQuality(GraphicsQualityToggle.Quality quality)
    {
        if (quality == GraphicsQualityToggle.Quality.Low)
        {
            QualitySettings.SetQualityLevel((int)GraphicsQualityToggle.Quality.Low, true);
            GameplayStorage.UseHighQualityGraphics = false;
        }
        else if (quality == GraphicsQualityToggle.Quality.High)
        {
            QualitySettings.SetQualityLevel((int)GraphicsQualityToggle.Quality.High, true);
            GameplayStorage.UseHighQualityGraphics = true;
        }
    }
}
