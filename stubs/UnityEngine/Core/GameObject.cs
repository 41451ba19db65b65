// Stand-in for the engine's GameObject, Component, Behaviour and MonoBehaviour: real hierarchy, activation and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, keepOnLoad, isAsset, dying;
        internal Func<GameObject> builder;
        Transform t;

        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            isAsset = Engine.assetDepth > 0;
            bool rect = components != null && components.Contains(typeof(RectTransform));
            t = rect ? new RectTransform() : new Transform();
            t.go = this;
            this.components.Add(t);
            if (!isAsset) Engine.objects.Add(this);
            if (components != null)
                foreach (Type c in components) AddComponent(c);
            Engine.Refresh(this);
        }

        public Transform transform => t;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string works as a tag here: setting it, CompareTag and FindGameObjectsWithTag simply
        /// compare text, while Unity reports an error for a tag that is not defined in its tag
        /// list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (t.parentT == null || t.parentT.gameObject.activeInHierarchy);
        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return t;
            if (type == typeof(RectTransform)) return t as RectTransform ?? ReplaceTransform();
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null)
                    AddComponent(r.m_Type0 == typeof(Collider) ? typeof(BoxCollider) : r.m_Type0);
            Component c = Attach(type);
            Engine.Refresh(this);
            return c;
        }

        internal Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb && !isAsset) Engine.behaviours.Add(mb);
            if (c is Collider col && !isAsset) Physics.colliders.Add(col);
            return c;
        }

        RectTransform ReplaceTransform()
        {
            var r = new RectTransform { go = this };
            r.CopyFrom(t);
            components[components.IndexOf(t)] = r;
            t.destroyed = true;
            t = r;
            return r;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        Component[] GetComponents(Type type) => components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)InChildren(typeof(T), includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();

        IEnumerable<Component> InChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (Component c in GetComponents(type)) yield return c;
            foreach (Transform child in t.children.ToArray())
                foreach (Component c in child.gameObject.InChildren(type, includeInactive)) yield return c;
        }

        public T GetComponentInParent<T>()
        {
            Type type = typeof(T);
            for (Transform p = t; p != null; p = p.parent)
                if (p.gameObject.activeInHierarchy || !activeInHierarchy)
                {
                    Component c = p.gameObject.GetComponent(type);
                    if (c != null) return (T)(object)c;
                }
            return default;
        }

        public void SendMessage(string methodName, object value = null)
        {
            // When no MonoBehaviour here has the method, nothing happens, while Unity's
            // SendMessage by default logs an error that the message has no receiver.
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
                Engine.Call(mb, methodName, value == null ? Array.Empty<object>() : new[] { value });
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.Live())
            {
                if (!go.activeInHierarchy) continue;
                if (!name.Contains('/')) { if (go.name == name) return go; continue; }
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                if (go.t.parent == null && go.name == path.Substring(0, slash))
                {
                    Transform found = go.t.Find(path.Substring(slash + 1));
                    if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
                }
            }
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.Live().Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go?.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string tag) => go.tag == tag;

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set { if (isEnabled == value) return; isEnabled = value; if (go != null) Engine.Refresh(go); }
        }
        public bool isActiveAndEnabled => isEnabled && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started, retired;

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine);
        public void StopCoroutine(Coroutine routine) => routine?.Stop();
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Coroutine.running.Where(c => c.owner == this && c.root == routine).ToArray()) c.Stop();
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Coroutine.running.Where(c => c.owner == this).ToArray()) c.Stop();
        }

        /// <summary>
        /// A method name the behaviour lacks is still queued and then skipped without a message
        /// when due, while Unity logs that the method couldn't be called.
        /// </summary>
        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.time + time });
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.time + time, repeat = repeatRate });
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == this);
    }
}
