/*
 * Fires exactly one of three serialized UnityEvents depending on the Platform checks. It does this
 * once in Awake and again whenever Refresh is called, and ExecuteInEditMode makes the Awake call
 * run in the editor too.
 */
using UnityEngine;
using UnityEngine.Events;

[DisallowMultipleComponent]
[ExecuteInEditMode]
public class AspectRatioEvents : MonoBehaviour
{
    [SerializeField]
    protected UnityEvent widescreenEvent = new UnityEvent ();

    [SerializeField]
    protected UnityEvent ultraWidescreenEvent = new UnityEvent ();

    [SerializeField]
    protected UnityEvent fullscreenEvent = new UnityEvent ();

    public UnityEvent WidescreenEvent { get { return widescreenEvent;} }

    public UnityEvent UltraWidescreenEvent { get { return ultraWidescreenEvent;} }

    public UnityEvent FullscreenEvent { get { return fullscreenEvent;} }

    void Awake ()
    {
        Refresh ();
    }

    public void Refresh ()
    {
        // The order of checks settles overlap: if both Platform checks are true, only the
        // ultra-widescreen event fires. The widescreen event is the fallback when neither check is
        // true.
        if (Platform.IsUltraWidescreen)
            ultraWidescreenEvent.Invoke ();
        else if (Platform.IsFullscreen)
            fullscreenEvent.Invoke ();
        else
            widescreenEvent.Invoke ();
    }
}
