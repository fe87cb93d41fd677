// Stand-in for Unity's UnityEngine.ParticleSystem (the engine is not on this machine): it draws no particles
// but keeps its play state: it plays from its creation when playOnAwake is set, and a system that does not
// loop stops once its duration has passed in game time.
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }

            public float duration { get => m_System.m_Duration; set => m_System.m_Duration = value; }
            public bool loop { get => m_System.m_Loop; set => m_System.m_Loop = value; }
            public bool playOnAwake { get => m_System.m_PlayOnAwake; set => m_System.m_PlayOnAwake = value; }
        }

        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_Loop = true;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] Color m_StartColor = Color.white;

        bool m_Started;
        bool m_Playing;
        float m_StartTime;

        public ParticleSystem() { m_StartTime = Time.time; }

        public MainModule main => new MainModule(this);

        [Obsolete("startColor property is deprecated. Use main.startColor instead.")]
        public Color startColor { get => m_StartColor; set => m_StartColor = value; }

        public bool isPlaying
        {
            get
            {
                bool playing = m_Started ? m_Playing : m_PlayOnAwake;
                return playing && (m_Loop || Time.time - m_StartTime < m_Duration);
            }
        }

        public bool IsAlive() => isPlaying;

        public void Play() => Play(true);
        public void Play(bool withChildren) => ForEach(withChildren, ps => { ps.m_Started = true; ps.m_Playing = true; ps.m_StartTime = Time.time; });
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => ForEach(withChildren, ps => { ps.m_Started = true; ps.m_Playing = false; });

        void ForEach(bool withChildren, Action<ParticleSystem> action)
        {
            if (!withChildren) { action(this); return; }
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true)) action(ps);
        }
    }
}
