// Stand-in for the engine's Animator: no animation, but triggers give the start's clip lengths and timed method calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Clips added by AddClip and AddEvent stand in for animation data. Play sets the reported
    /// length and queues that trigger's timed events, and Step sends them by SendMessage as time,
    /// scaled by speed, passes.
    /// </summary>
    public struct AnimatorStateInfo
    {
        public float length { get; internal set; }
    }

    public class Animator : Behaviour
    {
        [Serializable] internal class Clip { public string trigger, method; public float time; }
        static readonly List<Animator> playing = new List<Animator>();

        internal List<Clip> clips = new List<Clip>();
        float length, startedAt;
        List<Clip> due = new List<Clip>();
        public float speed = 1f;

        public void AddClip(string trigger, float length) => clips.Add(new Clip { trigger = trigger, time = length });
        public void AddEvent(string trigger, float time, string method) => clips.Add(new Clip { trigger = trigger, time = time, method = method });

        public void SetTrigger(string name) => Play(name);
        public void Play(string stateName)
        {
            length = clips.Where(c => c.trigger == stateName && c.method == null).Select(c => c.time).FirstOrDefault();
            due = clips.Where(c => c.trigger == stateName && c.method != null).OrderBy(c => c.time).ToList();
            startedAt = Time.time;
            if (due.Count > 0 && !playing.Contains(this)) playing.Add(this);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { length = length };

        internal static void Step()
        {
            foreach (Animator a in playing.ToArray())
            {
                if (!a || !a.isActiveAndEnabled || a.due.Count == 0) { if (!a || a.due.Count == 0) playing.Remove(a); continue; }
                float elapsed = (Time.time - a.startedAt) * a.speed;
                while (a.due.Count > 0 && a.due[0].time <= elapsed + 1e-5f)
                {
                    string method = a.due[0].method;
                    a.due.RemoveAt(0);
                    a.SendMessage(method);
                }
            }
        }
        internal static void Clear() => playing.Clear();
    }
}
