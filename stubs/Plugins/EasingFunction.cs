// Stand-in for the easing-function helper of the tween plug-in: bounce, elastic and back curves from start to end.
using System;

/// <summary>
/// Each function maps value, normally 0 to 1, onto a curve from start to end, and the in and in-out
/// bounce forms are built from the out-bounce one.
/// </summary>
public static class EasingFunction
{
    private const float Period = 0.3f, Overshoot = 1.70158f;

    public static float EaseOutBounce(float start, float end, float value)
    {
        end -= start;
        if (value < 1f / 2.75f) return end * (7.5625f * value * value) + start;
        if (value < 2f / 2.75f) { value -= 1.5f / 2.75f; return end * (7.5625f * value * value + 0.75f) + start; }
        if (value < 2.5f / 2.75f) { value -= 2.25f / 2.75f; return end * (7.5625f * value * value + 0.9375f) + start; }
        value -= 2.625f / 2.75f;
        return end * (7.5625f * value * value + 0.984375f) + start;
    }

    public static float EaseInBounce(float start, float end, float value)
    {
        end -= start;
        return end - EaseOutBounce(0f, end, 1f - value) + start;
    }

    public static float EaseInOutBounce(float start, float end, float value)
    {
        end -= start;
        if (value < 0.5f) return EaseInBounce(0f, end, value * 2f) * 0.5f + start;
        return EaseOutBounce(0f, end, value * 2f - 1f) * 0.5f + end * 0.5f + start;
    }

    private static float Wave(float value, float period) => MathF.Sin((value - period / 4f) * (2f * MathF.PI) / period);

    public static float EaseInElastic(float start, float end, float value)
    {
        if (value <= 0f) return start;
        if (value >= 1f) return end;
        value -= 1f;
        return -(end - start) * MathF.Pow(2f, 10f * value) * Wave(value, Period) + start;
    }

    public static float EaseOutElastic(float start, float end, float value)
    {
        if (value <= 0f) return start;
        if (value >= 1f) return end;
        return (end - start) * MathF.Pow(2f, -10f * value) * Wave(value, Period) + end;
    }

    public static float EaseInOutElastic(float start, float end, float value)
    {
        if (value <= 0f) return start;
        if (value >= 1f) return end;
        float c = end - start, p = Period * 1.5f;
        value = value * 2f - 1f;
        if (value < 0f) return -0.5f * c * MathF.Pow(2f, 10f * value) * Wave(value, p) + start;
        return 0.5f * c * MathF.Pow(2f, -10f * value) * Wave(value, p) + end;
    }

    public static float EaseOutBack(float start, float end, float value)
    {
        value -= 1f;
        return (end - start) * (value * value * ((Overshoot + 1f) * value + Overshoot) + 1f) + start;
    }
}
