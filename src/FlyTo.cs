using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Event called when a FlyTo animation is completed
/// </summary>
public class FlyToEvent : UnityEvent<FlyTo> {}

/// <summary>
/// Script to move a GameObject towards or to a target using AnimationCurves to specify movement
/// </summary>
public class FlyTo : InitializeableComponentBase
{
	private Transform target;
	private AnimationCurve curveX;
	private AnimationCurve curveY;
	private int targetXKeyframe;
	private int targetYKeyframe;

	/// <summary>
	/// Event triggered when the animation is completed.
	/// </summary>
	private FlyToEvent animationCompletedEvent = new FlyToEvent();
	
	/// <summary>
	/// If true, this game object will rotate and spin as it travels
	/// </summary>
	public bool rotate = true;

	/// <summary>
	/// Get the animation completed event which gets triggered when this animation is over
	/// </summary>
	public FlyToEvent AnimationCompletedEvent
	{
		get
		{
			return animationCompletedEvent;
		}
	}

	/// <summary>
	/// Initializer
	/// </summary>
	protected override void init()
	{
		base.init();
		curveX = new AnimationCurve();
		curveY = new AnimationCurve();
	}

	/// <summary>
	/// Moves the target transform's position
	/// </summary>
	public IEnumerator FlyToTarget(Transform target, float duration)
	{
		this.target = target;
		// The stored transform makes Fly move the end key to the target's live position each
		// frame; the position passed here only seeds it.
		yield return StartCoroutine(FlyToTarget(target.position, duration));
	}

	/// <summary>
	/// Modifies AnimationCurves to move the object to the target.
	/// </summary>
	public IEnumerator FlyToTarget(Vector3 target, float duration)
	{
		// A start key at time 0 is added only when the curve is empty, so later flights extend the
		// existing curve.
		if(CurveX.length == 0)
		{
			CurveX.AddKey(0, transform.position.x);
		}
		if(CurveY.length == 0)
		{
			CurveY.AddKey(0, transform.position.y);
		}

		targetXKeyframe = CurveX.AddKey(new Keyframe(duration, target.x));
		targetYKeyframe = CurveY.AddKey(new Keyframe(duration, target.y));

		yield return StartCoroutine(Fly());
	}

	/// <summary>
	/// Moves an object through some time given some AnimationCurve
	/// </summary>
	public IEnumerator Fly()
	{
		// Flight length is the latest key time on either curve, not the duration argument.
		float duration = 0;
		for (int i = 0; i < curveX.length; i++)
		{
			duration = Mathf.Max(duration, curveX[i].time);
		}
		for (int i = 0; i < curveY.length; i++)
		{
			duration = Mathf.Max(duration, curveY[i].time);
		}

		float startTime = Time.time;
		float elapsed = 0f;
		while (elapsed < duration)
		{
			if (target != null)
			{
				Keyframe keyframeX = curveX[targetXKeyframe];
				keyframeX.value = target.transform.position.x;
				curveX.MoveKey(targetXKeyframe, keyframeX);

				Keyframe keyframeY = curveY[targetYKeyframe];
				keyframeY.value = target.transform.position.y;
				curveY.MoveKey(targetYKeyframe, keyframeY);
			}

			elapsed = Time.time - startTime;
			// z is always written as 0, so the flight stays in the XY plane.
			transform.position = new Vector3(curveX.Evaluate(elapsed), curveY.Evaluate(elapsed), 0);

			if (rotate)
			{
				// Spins 1000 degrees per second.
				transform.Rotate(Vector3.back, Time.deltaTime * 1000);
			}

			yield return new WaitForFixedUpdate();
		}

		// AnimationCompleted
		animationCompletedEvent.Invoke(this);
		// Removes this component only, after listeners run; the curves go with it.
		Destroy(this);
	}
	
	/// <summary>
	/// Gets the X curve for animation
	/// </summary>
	public AnimationCurve CurveX
	{
		get
		{
			Initialize();
			return curveX;
		}
	}

	/// <summary>
	/// Gets the Y curve for animation
	/// </summary>
	public AnimationCurve CurveY
	{
		get
		{
			Initialize();
			return curveY;
		}
	}
}
