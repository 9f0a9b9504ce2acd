// Stand-in for the Unity engine's animation classes (UnityEngine): Animation with its AnimationStates,
// AnimationClip, and Animator (current state, parameters, speed). They keep their state and play nothing:
// a state starts and is over once its clip's length has passed.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        /// <summary>Seconds (settable so that a host can give its blank clips a length).</summary>
        public float length { get; set; }
    }

    public class AnimationState
    {
        internal float m_StartTime;
        public string name;
        public bool enabled;
        public float speed = 1.0f;
        public float weight;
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
        public AnimationClip clip;

        /// <summary>The state of that name (a blank clip stands in for every named animation).</summary>
        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (!m_States.TryGetValue(name, out s))
                {
                    s = new AnimationState();
                    s.name = name;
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
            state.weight = 1.0f;
            state.time = 0.0f;
            return true;
        }

        public void CrossFade(string name)
        {
            Play(name);
        }

        public void CrossFade(string name, float fadeLength)
        {
            Play(name);
        }

        public void Stop()
        {
            foreach (AnimationState s in m_States.Values) s.enabled = false;
        }

        public void Stop(string name)
        {
            this[name].enabled = false;
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in m_States.Values) if (s.enabled && s.time < s.length) return true;
                return false;
            }
        }
    }

    public struct AnimatorStateInfo
    {
        internal int m_NameHash;
        internal float m_NormalizedTime;

        public float normalizedTime { get { return m_NormalizedTime; } }
        public bool IsName(string name) { return Animator.StringToHash(name) == m_NameHash; }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        int m_StateHash;
        float m_StateStart;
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
        public void Play(string stateName, int layer) { Play(StringToHash(stateName)); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName)); }

        public void Play(int stateNameHash)
        {
            m_StateHash = stateNameHash;
            m_StateStart = Time.time;
        }

        public void Play(int stateNameHash, int layer) { Play(stateNameHash); }

        public void CrossFade(string stateName, float transitionDuration) { Play(StringToHash(stateName)); }
        public void CrossFade(string stateName, float transitionDuration, int layer) { Play(StringToHash(stateName)); }

        public void StopPlayback()
        {
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info = new AnimatorStateInfo();
            info.m_NameHash = m_StateHash;
            info.m_NormalizedTime = (Time.time - m_StateStart) * speed;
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
