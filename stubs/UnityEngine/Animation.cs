// Stand-in for the Unity engine's animation classes (UnityEngine): Animation with its AnimationStates,
// AnimationClip, and Animator (current state, parameters, speed). They keep their state and play nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        /// <summary>Seconds (the clips here are blank).</summary>
        public float length { get { return 0.0f; } }
    }

    public class AnimationState
    {
        internal float m_StartTime;
        public bool enabled;
        public float speed = 1.0f;
        public AnimationClip clip;

        public float length { get { return clip == null ? 0.0f : clip.length; } }

        public static implicit operator bool(AnimationState state)
        {
            return state != null;
        }

        public float time
        {
            get { return enabled ? (Time.time - m_StartTime) * speed : 0.0f; }
            set { m_StartTime = Time.time - (speed == 0.0f ? 0.0f : value / speed); }
        }

        public float normalizedTime
        {
            get { return length > 0.0f ? time / length : 0.0f; }
            set { time = value * length; }
        }
    }

    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();

        /// <summary>The state of that name (a blank clip stands in for every named animation).</summary>
        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (!m_States.TryGetValue(name, out s))
                {
                    s = new AnimationState();
                    s.clip = new AnimationClip();
                    s.clip.name = name;
                    m_States[name] = s;
                }
                return s;
            }
        }

        public bool Play(string name)
        {
            foreach (AnimationState s in m_States.Values) s.enabled = false;
            AnimationState state = this[name];
            state.enabled = true;
            state.time = 0.0f;
            return true;
        }

        public void CrossFade(string name)
        {
            Play(name);
        }

        public void Stop()
        {
            foreach (AnimationState s in m_States.Values) s.enabled = false;
        }
    }

    public struct AnimatorStateInfo
    {
        internal int m_NameHash;

        public bool IsName(string name) { return Animator.StringToHash(name) == m_NameHash; }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        int m_StateHash;
        public float speed = 1.0f;

        /// <summary>A stable number for a name (CRC-32 of its text).</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (char ch in name)
            {
                crc ^= (byte)ch;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            return (int)(crc ^ 0xFFFFFFFFu);
        }

        public void Play(string stateName) { Play(StringToHash(stateName)); }

        public void Play(int stateNameHash)
        {
            m_StateHash = stateNameHash;
        }

        public void CrossFade(string stateName, float transitionDuration) { Play(StringToHash(stateName)); }

        public void StopPlayback()
        {
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info = new AnimatorStateInfo();
            info.m_NameHash = m_StateHash;
            return info;
        }

        public bool GetBool(string name)
        {
            bool v;
            return m_Bools.TryGetValue(name, out v) && v;
        }

        public void SetBool(string name, bool value) { m_Bools[name] = value; }
    }
}
