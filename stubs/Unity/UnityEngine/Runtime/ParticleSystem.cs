// Stand-in for Unity (UnityEngine): ParticleSystem. No particles: a system plays for main.duration seconds of game
// time (for ever when looping) and is then stopped; playOnAwake starts it whenever its object becomes active. Not the real engine.
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component, IActivationAware
    {
        [SerializeField] float m_Duration = 1f;
        [SerializeField] bool m_Looping, m_PlayOnAwake = true;
        [NonSerialized] float m_Start = float.NaN, m_PausedAt = float.NaN;
        [NonSerialized] bool m_WasLive;

        ParticleSystem() { Activation.Register(this); }
        bool IActivationAware.IsLiveNow => gameObject != null && gameObject.activeInHierarchy;
        bool IActivationAware.WasLive { get => m_WasLive; set => m_WasLive = value; }
        void IActivationAware.OnLive(bool live) { m_Start = m_PausedAt = float.NaN; if (live && m_PlayOnAwake) m_Start = Activation.Now; }

        public struct MainModule
        {
            readonly ParticleSystem m_PS;
            internal MainModule(ParticleSystem ps) { m_PS = ps; }
            public float duration { get => m_PS.m_Duration; set => m_PS.m_Duration = value; }
            public bool loop { get => m_PS.m_Looping; set => m_PS.m_Looping = value; }
            public bool playOnAwake { get => m_PS.m_PlayOnAwake; set => m_PS.m_PlayOnAwake = value; }
        }
        public MainModule main => new MainModule(this);

        float Elapsed => ((float.IsNaN(m_PausedAt) ? Time.time : m_PausedAt) - m_Start);
        bool Running { get { Activation.Sync(this); return !float.IsNaN(m_Start) && (m_Looping || Elapsed < m_Duration); } }
        public bool isPlaying => Running && float.IsNaN(m_PausedAt);
        public bool isPaused => Running && !float.IsNaN(m_PausedAt);
        public bool isStopped => !Running;

        ParticleSystem[] All(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (var p in All(withChildren))
            {
                if (p.isPaused) { p.m_Start += Time.time - p.m_PausedAt; p.m_PausedAt = float.NaN; }
                else if (!p.Running) { p.m_Start = Time.time; p.m_PausedAt = float.NaN; }
            }
        }
        public void Stop() => Stop(true);
        /// <summary>
        /// Stopping clears the state at once, so IsAlive turns false immediately, unlike Unity's
        /// default Stop, which only ends emission and keeps the system alive until its particles
        /// die.
        /// </summary>
        public void Stop(bool withChildren) { foreach (var p in All(withChildren)) { Activation.Sync(p); p.m_Start = p.m_PausedAt = float.NaN; } }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) { foreach (var p in All(withChildren)) if (p.isPlaying) p.m_PausedAt = Time.time; }
        public bool IsAlive(bool withChildren) { foreach (var p in All(withChildren)) if (p.Running) return true; return false; }
    }
}
