/*
 * Scales down a particle system's emission rate and particle cap once at startup, but only when
 * the lowest quality level is active, using the two inspector multipliers.
 */
using UnityEngine;
using UnityEngine.Serialization;

[RequireComponent(typeof(ParticleSystem))]
public class AdjustParticleCount : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        var ps = GetComponent<ParticleSystem>();

        if (QualitySettings.GetQualityLevel() == 0)
        {
            var emissionModule = ps.emission;
            // The rate curve is a struct copy, so it is changed and assigned back on the next
            // lines; only its constant value is scaled.
            var rateOverTime = emissionModule.rateOverTime;
            rateOverTime.constant *= lowQualityEmissionRateMultiplier;
            emissionModule.rateOverTime = rateOverTime;
            var mainModule = ps.main;
            // Example: a cap of 1000 with multiplier 0.5 rounds to 500.
            mainModule.maxParticles = Mathf.RoundToInt(mainModule.maxParticles * lowQualityMaxCountMultiplier);
        }
    }

    [Range(0f, 1f)]
    public float lowQualityEmissionRateMultiplier = 0.5f;

    [Range(0f, 1f)]
    public float lowQualityMaxCountMultiplier = 0.5f;
}
