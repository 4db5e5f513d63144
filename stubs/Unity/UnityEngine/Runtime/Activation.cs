// Stand-in for Unity (UnityEngine): the engine's own enable/disable handling of built-in components (ParticleSystem
// playOnAwake, AudioSource playOnAwake, Animator default state). The player loop sends messages to MonoBehaviours only,
// so these components notice activation themselves: on each query, and once a frame from Time.Advance. Not the real engine.
using System.Collections.Generic;

namespace UnityEngine
{
    internal interface IActivationAware
    {
        bool IsLiveNow { get; }
        bool WasLive { get; set; }
        void OnLive(bool live);
    }

    internal static class Activation
    {
        static readonly List<IActivationAware> s_All = new List<IActivationAware>();
        internal static bool InTick { get; private set; }
        // When the change is found at the start of a frame it happened during the previous one.
        internal static float Now => InTick ? Time.time - Time.deltaTime : Time.time;

        internal static void Register(IActivationAware c) { lock (s_All) s_All.Add(c); }

        internal static void Sync(IActivationAware c)
        {
            bool live = c.IsLiveNow;
            if (live == c.WasLive) return;
            c.WasLive = live;
            c.OnLive(live);
        }

        internal static void Tick()
        {
            IActivationAware[] all;
            lock (s_All) { s_All.RemoveAll(c => (Object)c == null); all = s_All.ToArray(); }
            InTick = true;
            try
            {
                foreach (IActivationAware c in all)
                {
                    try { Sync(c); } catch (System.Exception e) { Debug.LogException(e); }
                }
            }
            finally { InTick = false; }
        }
    }
}
