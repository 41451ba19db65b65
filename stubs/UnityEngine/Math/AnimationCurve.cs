// Stand-in for the engine's AnimationCurve and Keyframe: sorted keys, linear Evaluate, clamped ends.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        readonly List<Keyframe> list = new List<Keyframe>();
        public AnimationCurve(params Keyframe[] keys) { foreach (var k in keys) AddKey(k); }

        public int length => list.Count;
        public Keyframe this[int i] => list[i];

        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        // Index of the new key, or -1 when a key already sits at that time.
        public int AddKey(Keyframe key)
        {
            int i = 0;
            while (i < list.Count && list[i].time < key.time) i++;
            if (i < list.Count && list[i].time == key.time) return -1;
            list.Insert(i, key);
            return i;
        }
        public int MoveKey(int index, Keyframe key)
        {
            Keyframe old = list[index];
            list.RemoveAt(index);
            int i = AddKey(key);
            return i >= 0 ? i : AddKey(old);
        }

        public float Evaluate(float t)
        {
            if (list.Count == 0) return 0f;
            if (t <= list[0].time) return list[0].value;
            for (int i = 1; i < list.Count; i++)
                if (t < list[i].time)
                {
                    Keyframe a = list[i - 1], b = list[i];
                    // Straight-line blend between neighbouring keys, e.g. halfway between values 0
                    // and 2 gives 1; Unity blends with each key's tangents, so results differ.
                    return Mathf.LerpUnclamped(a.value, b.value, (t - a.time) / (b.time - a.time));
                }
            return list[list.Count - 1].value;
        }
    }
}
