// Stand-in for Unity (UnityEngine): Animator and AnimatorStateInfo. No clips are sampled: the current state's
// normalizedTime advances by 1 per second of game time (times speed). Not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string m_Name; internal float m_NormalizedTime, m_Speed;
        public float normalizedTime => m_NormalizedTime;
    }

    public sealed class Animator : Behaviour, IActivationAware
    {
        [SerializeField] RuntimeAnimatorController m_Controller;
        [SerializeField] float m_Speed = 1f;
        [SerializeField] string m_DefaultState = "";
        [NonSerialized] string m_State;
        [NonSerialized] float m_StateStart = float.NaN;
        [NonSerialized] readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();

        public float speed { get => m_Speed; set => m_Speed = value; }

        void Begin(string state, float normalizedTime) { m_State = state; m_StateStart = Activation.Now - normalizedTime / Math.Max(1e-6f, Math.Abs(m_Speed)); }
        [NonSerialized] bool m_WasLive;
        Animator() { Activation.Register(this); }
        bool IActivationAware.IsLiveNow => isActiveAndEnabled;
        bool IActivationAware.WasLive { get => m_WasLive; set => m_WasLive = value; }
        // Enabling restarts the default state, as Unity does.
        void IActivationAware.OnLive(bool live) { if (live) Begin(m_DefaultState, 0f); }
        void OnEnable() => Activation.Sync(this);
        void OnDisable() => Activation.Sync(this);
        void Ensure() { Activation.Sync(this); if (float.IsNaN(m_StateStart)) Begin(m_DefaultState, 0f); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Ensure();
            // The layerIndex argument is ignored and the single tracked state is returned, unlike
            // Unity, which reports the state playing on the given layer.
            return new AnimatorStateInfo { m_Name = m_State, m_NormalizedTime = (Time.time - m_StateStart) * m_Speed, m_Speed = m_Speed };
        }
        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer, float normalizedTime) { Activation.Sync(this); Begin(stateName, float.IsInfinity(normalizedTime) || float.IsNaN(normalizedTime) ? 0f : normalizedTime); }

        /// <summary>
        /// The value is only stored and drives no transitions, unlike Unity, where parameters steer
        /// the controller's state machine.
        /// </summary>
        public void SetBool(string name, bool value) => m_Params[name] = value;
    }
}
