// Stand-in for the Unity engine's MonoBehaviour (UnityEngine): the base of the game's scripts, with
// coroutines and the yield instructions (WaitForSeconds, WaitForEndOfFrame, Coroutine).
// The frame loop that calls Awake/Start/Update... lives in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;      // Awake has been called
        internal bool m_Live;        // OnEnable has been called and OnDisable not since
        internal bool m_Started;     // Start has been called
        internal List<Coroutine> m_Coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        /// <summary>Starts this behaviour's coroutine method of that name with one argument.</summary>
        public Coroutine StartCoroutine(string methodName, object value)
        {
            System.Reflection.MethodInfo m = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, new object[] { value }), methodName);
        }

        /// <summary>Stops this behaviour's coroutines made by the named method (started by name or as an IEnumerator).</summary>
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in m_Coroutines.ToArray())
            {
                if (c.m_MethodName == methodName) Engine.StopCoroutine(c);
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            Engine.StopCoroutine(routine);
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_Coroutines.ToArray()) Engine.StopCoroutine(c);
        }
    }

    public class YieldInstruction
    {
    }

    /// <summary>A running coroutine; yielding it waits until it has finished.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal bool m_Finished;
        // what the coroutine waits for
        internal int m_ResumeFrame;          // yield null (and anything else): the frame to resume in
        internal float m_ResumeTime = -1.0f; // WaitForSeconds: the scaled time to resume at
        internal int m_EndOfFrame = -1;      // WaitForEndOfFrame: the frame at whose end to resume
        internal Coroutine m_WaitFor;        // a nested coroutine
        internal WWW m_WaitWWW;              // a download
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
