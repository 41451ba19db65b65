/*
 * Cross-fades two sprites back and forth. Each phase fades over fadeDuration, holds for
 * holdDuration, and then reverses direction.
 */
using UnityEngine;
public class PhaseEffect : MonoBehaviour
{
    public float fadeDuration = 0.5f;
    public float holdDuration = 0.14f;
    public SpriteRenderer sprite1,sprite2;
    private bool changingTo2 = true;
    private Color sprite1Color, sprite2Color;
    private float elapsed = 0;
    void Start()
    {
        sprite1Color = sprite1.color;
        sprite2Color = sprite2.color;
    }
    void Update()
    {
        elapsed += Time.deltaTime;
        if(elapsed > fadeDuration + holdDuration)
        {
            elapsed = 0;
            changingTo2 = !changingTo2;
        }
        // During the hold, amt exceeds 1 (up to 1.28 with the defaults). Mathf.Lerp clamps, so
        // alphas stay at their end values until the reset.
        float amt = (elapsed / fadeDuration);
        if(changingTo2)
        {
            sprite1Color.a = Mathf.Lerp(1, 0, amt);
            sprite2Color.a = Mathf.Lerp(0, 1, amt);
        }
        else
        {
            sprite1Color.a = Mathf.Lerp(0, 1, amt);
            sprite2Color.a = Mathf.Lerp(1, 0, amt);
        }
        sprite1.color = sprite1Color;
        sprite2.color = sprite2Color;
    }
}
