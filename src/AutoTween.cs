/*
 * Plays a one-shot entrance animation on a UI element when it starts. The element is moved to an
 * offset position or zero scale and held there for startDelay seconds. It is then tweened back to
 * its laid-out position or scale over duration seconds along the chosen easing curve. animate
 * picks the curve and the offset and launches the tween coroutine, plus a separate timer that
 * raises the start and complete events.
 */
using System;
using System.Collections;
using DigitalRuby.Tween;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// animate reads anchoredPosition, rect and localScale from the RectTransform, so the component
/// must be present.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class AutoTween : MonoBehaviour 
{

	/// <summary>
	/// Names the direction of travel: SlideUp begins one element height below its layout spot and
	/// rises into it, SlideLeft begins one width to the right, and ZoomIn grows from zero scale.
	/// </summary>
	public enum Animation
	{
		SlideRight,
		SlideLeft,
		SlideUp,
		SlideDown,
		ZoomIn
	}

	public enum ScaleFunction
	{
		Linear,
		CubicEaseIn,
		CubicEaseOut,
	    CubicEaseInOut,
	    QuadraticEaseIn,
	    QuadraticEaseOut,
	    QuadraticEaseInOut,
	    QuarticEaseIn,
	    QuarticEaseOut,
	    QuarticEaseInOut,
	    QuinticEaseIn,
	    QuinticEaseOut,
	    QuinticEaseInOut,
	    SineEaseIn,
	    SineEaseOut,
	    SineEaseInOut,
	    BounceEaseIn,
	    BounceEaseOut,
	    BounceEaseInOut,
	    ElasticEaseIn,
	    ElasticEaseOut,
	    ElasticEaseInOut,
	    BackEaseOut,
	}

	[SerializeField] protected float duration = 0.2f;
	[SerializeField] protected float startDelay;
	[SerializeField] protected ScaleFunction scaleFunction = ScaleFunction.CubicEaseIn;
	[SerializeField] protected Animation animation = Animation.SlideUp;

	[SerializeField] protected UnityEvent tweenStartEvent = new UnityEvent();
	[SerializeField] protected UnityEvent tweenCompleteEvent = new UnityEvent();

	RectTransform rt;

	void Start()
	{
		animate();
	}

	void animate()
	{
		// Maps the enum to a progress curve over 0..1; any value not matched below, including
		// Linear itself, falls through to the linear curve.
		Func<float, float> scaleFunc;
		if(scaleFunction == ScaleFunction.CubicEaseIn)
		{
			scaleFunc = DigitalRuby.Tween.TweenScaleFunctions.CubicEaseIn;
		}
		else if(scaleFunction == ScaleFunction.CubicEaseOut)
		{
			scaleFunc = DigitalRuby.Tween.TweenScaleFunctions.CubicEaseOut;
		}
		else if(scaleFunction == ScaleFunction.CubicEaseInOut)
		{
			scaleFunc = DigitalRuby.Tween.TweenScaleFunctions.CubicEaseInOut;
		}
		else if(scaleFunction == ScaleFunction.QuadraticEaseIn)
		{
			scaleFunc = DigitalRuby.Tween.TweenScaleFunctions.QuadraticEaseIn;
		}
		else if(scaleFunction == ScaleFunction.QuadraticEaseOut)
		{
			scaleFunc = DigitalRuby.Tween.TweenScaleFunctions.QuadraticEaseOut;
		}
		else if(scaleFunction == ScaleFunction.QuadraticEaseInOut)
		{
			scaleFunc = DigitalRuby.Tween.TweenScaleFunctions.QuadraticEaseInOut;
		}
		else if(scaleFunction == ScaleFunction.QuarticEaseIn)
		{
			scaleFunc = DigitalRuby.Tween.TweenScaleFunctions.QuarticEaseIn;
		}
		else if(scaleFunction == ScaleFunction.QuarticEaseOut)
		{
			scaleFunc = DigitalRuby.Tween.TweenScaleFunctions.QuarticEaseOut;
		}
		else if(scaleFunction == ScaleFunction.QuarticEaseInOut)
		{
			scaleFunc = DigitalRuby.Tween.TweenScaleFunctions.QuarticEaseInOut;
		}
		else if(scaleFunction == ScaleFunction.QuinticEaseIn)
		{
			scaleFunc = DigitalRuby.Tween.TweenScaleFunctions.QuinticEaseIn;
		}
		else if(scaleFunction == ScaleFunction.QuinticEaseOut)
		{
			scaleFunc = DigitalRuby.Tween.TweenScaleFunctions.QuinticEaseOut;
		}
		else if(scaleFunction == ScaleFunction.QuinticEaseInOut)
		{
			scaleFunc = DigitalRuby.Tween.TweenScaleFunctions.QuinticEaseInOut;
		}
		else if(scaleFunction == ScaleFunction.SineEaseIn)
		{
			scaleFunc = DigitalRuby.Tween.TweenScaleFunctions.SineEaseIn;
		}
		else if(scaleFunction == ScaleFunction.SineEaseOut)
		{
			scaleFunc = DigitalRuby.Tween.TweenScaleFunctions.SineEaseOut;
		}
		else if(scaleFunction == ScaleFunction.SineEaseInOut)
		{
			scaleFunc = DigitalRuby.Tween.TweenScaleFunctions.SineEaseInOut;
		}
		else if(scaleFunction == ScaleFunction.BounceEaseIn)
		{
			// Bounce, elastic and back curves come from EasingFunction through the static wrappers
			// further down.
			scaleFunc = easeInBounce;
		}
		else if(scaleFunction == ScaleFunction.BounceEaseOut)
		{
			scaleFunc = easeOutBounce;
		}
		else if(scaleFunction == ScaleFunction.BounceEaseInOut)
		{
			scaleFunc = easeInOutBounce;
		}
		else if(scaleFunction == ScaleFunction.ElasticEaseIn)
		{
			scaleFunc = easeInElastic;
		}
		else if(scaleFunction == ScaleFunction.ElasticEaseOut)
		{
			scaleFunc = easeOutElastic;
		}
		else if(scaleFunction == ScaleFunction.ElasticEaseInOut)
		{
			scaleFunc = easeInOutElastic;
		}
		else if(scaleFunction == ScaleFunction.BackEaseOut)
		{
			scaleFunc = easeOutBack;
		}
		else
		{
			scaleFunc = DigitalRuby.Tween.TweenScaleFunctions.Linear;
		}

		rt = GetComponent<RectTransform>();
		// Where the element was laid out is the final resting point of every slide.
		Vector2 startPos = rt.anchoredPosition;

		if(animation == Animation.SlideUp)
		{
			// Example: height 100 and startPos (0, 0) give endGoal (0, -100); endGoal is passed as
			// the tween's start and startPos as its end, so the element moves from (0, -100) up to
			// (0, 0).
			Vector2 endGoal = startPos - new Vector2(0f, rt.rect.height);
			StartCoroutine(StartSlideAnimation(scaleFunc, endGoal, startPos));
		}
		else if(animation == Animation.SlideDown)
		{
			Vector2 endGoal = startPos + new Vector2(0f, rt.rect.height);
			StartCoroutine(StartSlideAnimation(scaleFunc, endGoal, startPos));
		}
		else if(animation == Animation.SlideLeft)
		{
			Vector2 endGoal = startPos + new Vector2(rt.rect.width, 0f);
			StartCoroutine(StartSlideAnimation(scaleFunc, endGoal, startPos));
		}
		else if(animation == Animation.SlideRight)
		{
			Vector2 endGoal = startPos - new Vector2(rt.rect.width, 0f);
			StartCoroutine(StartSlideAnimation(scaleFunc, endGoal, startPos));
		}
		else if(animation == Animation.ZoomIn)
		{
			StartCoroutine(StartZoomAnimation(scaleFunc, Vector3.zero, rt.localScale));
		}

		// Runs on its own clock beside the tween coroutine, so the events follow the configured
		// timings rather than the tween's actual completion.
		StartCoroutine(invokeEvent());
	}

	/// <summary>
	/// The start event fires after startDelay and the complete event after startDelay plus
	/// duration; with the defaults 0 and 0.2, at 0 s and 0.2 s.
	/// </summary>
	IEnumerator invokeEvent()
	{
		yield return new WaitForSeconds(startDelay);
		tweenStartEvent.Invoke();

		yield return new WaitForSeconds(duration);
		tweenCompleteEvent.Invoke();
	}

	/// <summary>
	/// Fixing start 0 and end 1 turns the EasingFunction curve into plain eased progress, the
	/// single-argument shape TweenFactory takes.
	/// </summary>
	static float easeInBounce(float progress)
	{
		return EasingFunction.EaseInBounce(0f, 1f, progress);
	}

	static float easeOutBounce(float progress)
	{
		return EasingFunction.EaseOutBounce(0f, 1f, progress);
	}

	static float easeInOutBounce(float progress)
	{
		return EasingFunction.EaseInOutBounce(0f, 1f, progress);
	}

	static float easeInElastic(float progress)
	{
		return EasingFunction.EaseInElastic(0f, 1f, progress);
	}

	static float easeOutElastic(float progress)
	{
		return EasingFunction.EaseOutElastic(0f, 1f, progress);
	}

	static float easeInOutElastic(float progress)
	{
		return EasingFunction.EaseInOutElastic(0f, 1f, progress);
	}

	static float easeOutBack(float progress)
	{
		return EasingFunction.EaseOutBack(0f, 1f, progress);
	}

	/// <summary>
	/// Callers pass the offset position as start and the layout position as end; end is cast back
	/// to Vector2, which drops its z.
	/// </summary>
	protected IEnumerator StartSlideAnimation(Func<float, float> scaleFunction, Vector2 start, Vector3 end)
	{
		Action<ITween<Vector2>> updatePos = (t) =>
		{
			rt.anchoredPosition = t.CurrentValue;
		};

		// Snapping to the start position before the delay keeps the element away from its layout
		// spot during startDelay instead of showing it there and then jumping.
		rt.anchoredPosition = start;

		yield return new WaitForSeconds(startDelay);

		TweenFactory.Tween(this, start, (Vector2)end, duration, scaleFunction, updatePos);
	}

	protected IEnumerator StartZoomAnimation(Func<float, float> scaleFunction, Vector3 start, Vector3 end)
	{
		Action<ITween<Vector3>> updatePos = (t) =>
		{
			rt.localScale = t.CurrentValue;
		};

		// Scale is set to zero at once, so the element stays invisible during the delay.
		rt.localScale = start;

		yield return new WaitForSeconds(startDelay);

		TweenFactory.Tween(this, start, end, duration, scaleFunction, updatePos);
	}
}
