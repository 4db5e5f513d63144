// Stand-in for Unity (UnityEngine): AudioSource. No sound device: a clip "plays" for its length
// in unscaled game time. Not the real engine.
using System;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour, IActivationAware
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Loop, m_PlayOnAwake = true;
        [NonSerialized] float m_Start = -1f, m_PausedAt = -1f;
        [NonSerialized] bool m_WasLive;

        AudioSource() { Activation.Register(this); }
        bool IActivationAware.IsLiveNow => isActiveAndEnabled;
        bool IActivationAware.WasLive { get => m_WasLive; set => m_WasLive = value; }
        // playOnAwake plays when the source becomes active and enabled; disabling stops it.
        void IActivationAware.OnLive(bool live) { if (!live) Stop(); else if (m_PlayOnAwake && m_Clip != null) Play(); }
        void OnEnable() => Activation.Sync(this);
        void OnDisable() => Activation.Sync(this);

        public AudioClip clip { get => m_Clip; set { if (value != m_Clip) { Stop(); m_Clip = value; } } }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }

        static float Now => Time.unscaledTime;
        float StartNow => Activation.InTick ? Now - Time.unscaledDeltaTime : Now;
        float Length => m_Clip == null ? 0f : m_Clip.length;
        float Elapsed => m_Start < 0 ? 0f : (m_PausedAt >= 0 ? m_PausedAt : Now) - m_Start;

        public bool isPlaying
        {
            get
            {
                Activation.Sync(this);
                if (!isActiveAndEnabled) return false;
                if (m_Start < 0 || m_PausedAt >= 0 || m_Clip == null) return false;
                return m_Loop || Elapsed < Length;
            }
        }

        public void Play() { Activation.Sync(this); if (m_Clip == null) return; m_Start = StartNow; m_PausedAt = -1f; }
        public void Stop() { m_Start = -1f; m_PausedAt = -1f; }
        public void Pause() { if (m_Start >= 0 && m_PausedAt < 0) m_PausedAt = Now; }
    }
}
