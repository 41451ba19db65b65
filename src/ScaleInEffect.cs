/*
 * Shrinks the object to zero scale at Start, waits `delay` seconds, then grows it linearly back to
 * its original scale over `duration` seconds. After that it removes only this component.
 */
using UnityEngine;
public class ScaleInEffect : MonoBehaviour
{
    public float delay;
    public float duration = 1f;
    private Vector3 ZERO=new Vector3(0,0,0);
    private Vector3 initialScale;
    private float t;
    void Start () 
    {
        initialScale = transform.localScale;
        transform.localScale=ZERO;
    }
    void Update () 
    {
        if(delay > 0)
        {
            delay-=Time.deltaTime;
            return;
        }
        t+=Time.deltaTime;
        transform.localScale = Vector3.Lerp(ZERO,initialScale,t/duration);
        if(t>=duration)
            Destroy(this);
    }
}
