/*
 * Base for volumes that skip objects by tag or by instance. The inspector tag list is copied into
 * a HashSet in Awake for fast lookups, which subclasses check together with ignoreObjects.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof (Collider))]
public class Trigger : MonoBehaviour
{
    [Tooltip ("Objects with any of these tags will not be affected by the trigger")]
    [SerializeField]
    private List<string> ignoreTags = new List<string> ();

    protected HashSet<string> ignoreTagsHash;
    protected HashSet<GameObject> ignoreObjects = new HashSet<GameObject>();

    private void Awake ()
    {
        ignoreTagsHash = new HashSet<string> (ignoreTags);
    }

    public HashSet<string> IgnoreTags {
        get {
            // If IgnoreTags is read before Awake, an empty set is created here. Awake later
            // replaces it with a set built from the inspector list.
            if (ignoreTagsHash == null)
                ignoreTagsHash = new HashSet<string> ();
            return ignoreTagsHash;
        }
    }

    public HashSet<GameObject> IgnoreObjects {
        get {
            return ignoreObjects;
        }
    }

}
