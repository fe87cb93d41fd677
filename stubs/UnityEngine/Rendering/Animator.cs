// Stand-in for Unity's UnityEngine.Animator, AnimatorStateInfo, AnimationClip, RuntimeAnimatorController,
// AnimatorOverrideController and AnimationClipPair (the engine is not on this machine). The animator keeps its
// parameters; a trigger that is set moves it, at its next update, into the state of the same name (or Play
// does so at once). AddAnimationEvent is the stand-in's one extra: it gives the animator the animation events
// that its clips had in Unity, and after each entry into the state of that trigger the animator sends the
// method to its GameObject once the delay has passed in scaled time (times the animator's speed).
// AddStateExit is the other: a state whose clip has that length leaves for the next state when the clip has
// ended, as an exit-time transition does (in scaled time, times the animator's speed and the state's speed
// parameter where the code sets one).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int m_ShortNameHash;

        public int shortNameHash => m_ShortNameHash;
        public bool IsName(string name) => Animator.StringToHash(name) == m_ShortNameHash;
    }

    public class AnimationClip : Object
    {
        public AnimationClip() { }
    }

    public class RuntimeAnimatorController : Object
    {
        protected RuntimeAnimatorController() { }
    }

    [Serializable]
    public class AnimationClipPair
    {
        public AnimationClip originalClip;
        public AnimationClip overrideClip;
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        [SerializeField] RuntimeAnimatorController m_Controller;
        [SerializeField] AnimationClipPair[] m_Clips = new AnimationClipPair[0];

        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { m_Controller = controller; }

        public RuntimeAnimatorController runtimeAnimatorController { get => m_Controller; set => m_Controller = value; }

        public AnimationClipPair[] clips
        {
            get
            {
                var copy = new AnimationClipPair[m_Clips.Length];
                for (int i = 0; i < copy.Length; i++)
                    copy[i] = new AnimationClipPair { originalClip = m_Clips[i].originalClip, overrideClip = m_Clips[i].overrideClip };
                return copy;
            }
            set => m_Clips = value ?? new AnimationClipPair[0];
        }
    }

    public class Animator : Behaviour
    {
        [Serializable]
        class AnimationEventEntry
        {
            public int trigger;
            public float delay;
            public string methodName;
        }

        [Serializable]
        class StateExit
        {
            public int state;
            public float length;
            public int next;
            public int speedParameter;
        }

        class PendingEvent
        {
            public float remaining;
            public string methodName;
        }

        [SerializeField] RuntimeAnimatorController m_Controller;
        [SerializeField] float m_Speed = 1f;
        [SerializeField] int m_StateHash;
        [SerializeField] List<AnimationEventEntry> m_Events = new List<AnimationEventEntry>();
        [SerializeField] List<StateExit> m_Exits = new List<StateExit>();
        float m_StateTime;

        readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        readonly Dictionary<int, int> m_Ints = new Dictionary<int, int>();
        readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        readonly List<int> m_Triggers = new List<int>();
        readonly List<PendingEvent> m_Pending = new List<PendingEvent>();

        static readonly List<Animator> s_All = new List<Animator>();

        static Animator()
        {
            Runtime.onFrame += UpdateAll;
            Runtime.onReset += () => s_All.Clear();
        }

        public Animator() { s_All.Add(this); }

        public RuntimeAnimatorController runtimeAnimatorController { get => m_Controller; set => m_Controller = value; }
        public float speed { get => m_Speed; set => m_Speed = value; }

        // Unity's hash of a name: the CRC-32 of its UTF-8 bytes.
        static uint[] s_CrcTable;
        public static int StringToHash(string name)
        {
            if (s_CrcTable == null)
            {
                var table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                s_CrcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
                crc = s_CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return unchecked((int)~crc);
        }

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id)
        {
            m_Triggers.Remove(id);
            m_Triggers.Add(id);
        }
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => m_Triggers.Remove(id);

        public void SetFloat(string name, float value) => m_Floats[StringToHash(name)] = value;
        public void SetFloat(int id, float value) => m_Floats[id] = value;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => m_Floats.TryGetValue(id, out float v) ? v : 0f;
        public void SetBool(string name, bool value) => m_Bools[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => m_Bools[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => m_Bools.TryGetValue(id, out bool v) && v;
        public void SetInteger(string name, int value) => m_Ints[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => m_Ints[id] = value;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => m_Ints.TryGetValue(id, out int v) ? v : 0;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { m_ShortNameHash = m_StateHash };

        public void Play(string stateName) => Enter(StringToHash(stateName));
        public void Play(int stateNameHash) => Enter(stateNameHash);

        [Obsolete("Stop is obsolete. Use Animator.StopPlayback instead.")]
        public void Stop() => StopPlayback();
        public void StopPlayback()
        {
            m_Triggers.Clear();
            m_Pending.Clear();
        }

        public void AddAnimationEvent(string trigger, float delay, string methodName)
            => m_Events.Add(new AnimationEventEntry { trigger = StringToHash(trigger), delay = delay, methodName = methodName });

        public void AddStateExit(string state, float length, string next, string speedParameter = null)
            => m_Exits.Add(new StateExit { state = StringToHash(state), length = length, next = StringToHash(next), speedParameter = speedParameter == null ? 0 : StringToHash(speedParameter) });

        void Enter(int stateHash)
        {
            m_StateHash = stateHash;
            m_StateTime = 0f;
            m_Pending.Clear();
            foreach (AnimationEventEntry e in m_Events)
                if (e.trigger == stateHash) m_Pending.Add(new PendingEvent { remaining = e.delay, methodName = e.methodName });
        }

        static void UpdateAll(float deltaTime)
        {
            s_All.RemoveAll(a => a == null);
            foreach (Animator animator in s_All.ToArray())
                if (animator != null && animator.isActiveAndEnabled) animator.Step(deltaTime);
        }

        // One animator update: the last trigger set is taken, then the events that are due are sent in order,
        // then a state whose clip has ended is left.
        void Step(float deltaTime)
        {
            if (m_Triggers.Count > 0)
            {
                int trigger = m_Triggers[m_Triggers.Count - 1];
                m_Triggers.RemoveAt(m_Triggers.Count - 1);
                Enter(trigger);
            }
            int state = m_StateHash;
            SendDueEvents(deltaTime * m_Speed);
            if (this == null || m_StateHash != state) return;
            StateExit exit = m_Exits.Find(e => e.state == state);
            if (exit == null) return;
            m_StateTime += deltaTime * m_Speed * (m_Floats.TryGetValue(exit.speedParameter, out float speed) ? speed : 1f);
            if (m_StateTime >= exit.length) Enter(exit.next);
        }

        void SendDueEvents(float step)
        {
            if (m_Pending.Count == 0) return;
            var due = new List<PendingEvent>();
            foreach (PendingEvent e in m_Pending)
            {
                e.remaining -= step;
                if (e.remaining <= 0f) due.Add(e);
            }
            due.Sort((a, b) => a.remaining.CompareTo(b.remaining));
            foreach (PendingEvent e in due)
            {
                if (!m_Pending.Remove(e)) continue;
                gameObject.SendMessage(e.methodName);
                if (this == null || !isActiveAndEnabled) break;
            }
        }
    }
}
