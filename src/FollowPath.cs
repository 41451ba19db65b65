using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Script that will take in a set of Transforms for a path for it to follow using Catmull-Rom curves / Bezier splines.
/// </summary>
public class FollowPath : MonoBehaviour
{
	/// <summary>
	/// t grows by deltaTime times this, so 0.8 spends 1.25 s on each segment.
	/// </summary>
	[SerializeField]
	private float speedMultiplier = 0.8f;

    /// <summary>
    /// The transform path to follow.
    /// </summary>
    private List<Transform> path;

    /// <summary>
    /// Minimum index along the path to follow.
    /// </summary>
    [SerializeField]
	private int minIndex = 0;

    /// <summary>
    /// Maximum indexalong the path to follow.
    /// </summary>
    [SerializeField]
	private int maxIndex = 1;

    /// <summary>
    /// Current index along the path
    /// </summary>
    private int index = 0;

    /// <summary>
    /// Should the object start the path at the beginning when it reaches the end?
    /// </summary>
    [SerializeField]
	private bool loop = false;

    /// <summary>
    /// Time along the path between the two points.
    /// </summary>
    private float t = 0f;
    
    /// <summary>
    /// Has the animation started yet?
    /// </summary>
    private bool hasStarted = false;

    /// <summary>
    /// On load, make sure that the start index is exactly what we expect.
    /// </summary>
    void Start()
	{
		validateIndex();
    }

    /// <summary>
    /// Sets start index then ensures it hasn't bee set to an invalid value.
    /// </summary>
    private void validateIndex()
    {
        // An out-of-range index resets to minIndex + 2, so minIndex 0 gives index 2. Each range
        // setter runs this check, so the order MinIndex and MaxIndex are set in can reset the
        // index.
        if (index < MinIndex || index > MaxIndex)
        {
            index = minIndex + 2;
        }
    }

    /// <summary>
    /// Gets or sets the minimum path index range to follow.
    /// </summary>
    public int MinIndex
	{
		get
		{
			return minIndex;
		}
		set
		{
			minIndex = value;
			validateIndex();
		}
	}

    /// <summary>
    /// Gets or sets the maximum pat index range to follow.
    /// </summary>
    public int MaxIndex
	{
		get
		{
			return maxIndex;
		}
		set
		{
			maxIndex = value;
			validateIndex();
		}
	}

    /// <summary>
    /// Gets of sets the current index we are at in the path.
    /// </summary>
    public int Index
	{
        get
        {
            return index;
        }
		set
		{
			index = value;
			validateIndex();
		}
	}

    /// <summary>
    /// Controls the amount the speed of the transform is multiplied when traveling the path.
    /// </summary>
    public float SpeedMultiplier
	{
		get
		{
			return speedMultiplier;
		}
		set
		{
			speedMultiplier = value;
		}
	}

    /// <summary>
    /// The list of control points (transforms) to follow in the path
    /// </summary>
    public List<Transform> Path
	{
		get
		{
			return path;
		}
		set
		{
			path = value;
		}
	}

    /// <summary>
    /// Does the path object go towards the end of the path and stop, or start from the beginning continue when it reaches the end?
    /// </summary>
    public bool Loop
	{
		get
		{
			return loop;
		}
		set
		{
			loop = value;
		}
	}

    /// <summary>
    /// On Update, move towards the next position.
    /// </summary>
    private void Update()
    {
        // The path to follow is null, call it quits.
        if (path == null)
        {
            return;
        }

        if (!hasStarted)
        {
            // The first placement happens while inactive, like the wrap below, so the jump to the
            // path start is made while disabled.
            gameObject.SetActive(false);
            move();
            gameObject.SetActive(true);
            hasStarted = true;
        }

        t += Time.deltaTime * SpeedMultiplier;
		move();

        if(t >= 1f)
        {
            // Subtracting carries overflow progress into the next segment instead of dropping it.
            t -= 1f;
            index++;

            if(index > maxIndex)
            {
                t = 0f;
                // This restart at minIndex happens with loop false too; loop only decides the
                // disabling here and how getPosition treats indexes past either end.
                index = minIndex;
                
                if(loop == false)
                {
                    // Disable the game object while the object is moved
                    // (This is in case this is used for a camera.  Disabling the object prevents the camera re-focusing while it's being moved, which is what we want)
                    gameObject.SetActive(false);
                }
                
                move();

                if (loop == false)
                {
                    // Reenable the game object when the object is moved
                    gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Calculates the position on the path curve and moves the 
    /// </summary>
    private void move()
    {
        // Four neighbouring points around index feed the spline; Vector2 drops each waypoint's z.
        Vector2 p0 = getPosition(index - 1);
        Vector2 p1 = getPosition(index);
        Vector2 p2 = getPosition(index + 1);
        Vector2 p3 = getPosition(index + 2);

        transform.position = SplineCurve.GetPoint(p0, p1, p2, p3, t);
    }

    /// <summary>
    /// Gets the position of an index in the path.
    /// </summary>
    /// <param name="index">The index in the path to get the position of.</param>
    /// <returns>The position of the index in the path.</returns>
    private Vector2 getPosition(int index)
    {
        Transform waypoint = null;
        if (index < 0)
        {
            if (loop)
            {
                // Wraps from the end: index -1 with 5 points reads path[4].
                waypoint = path[path.Count + index];
            }
            else
            {
                // We don't want our curve to our curve to go off into space, so if the reverse path isn't looped, we stay at the beginning
                waypoint = path[0];
            }
        }
        else if (index >= path.Count)
        {
            if (loop)
            {
                // Wraps to the start: index 6 with 5 points reads path[1].
                waypoint = path[index - path.Count];
            }
            else
            {
                // Make sure we don't go off past our path, if we keep going stop at the end point
                waypoint = path.GetLast();
            }
        }
        else
        {
            waypoint = path[index];
        }
        
        // Safe checking in case our transform is null.
        if(waypoint == null)
        {
            // Since the transform is null, this is probably an unused waypoint
            gameObject.SetActive(false);
            // Deactivating stops this Update until something reactivates the object; this move
            // still uses the zero vector.
            return new Vector2();
        }

        return waypoint.position;
    }
}
