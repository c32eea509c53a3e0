// Stand-in for Unity's Behaviour (a component that can be enabled) and MonoBehaviour (the base of
// the game's scripts): enabled with OnEnable/OnDisable, Invoke timers, coroutines and print.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                MonoBehaviour script = this as MonoBehaviour;
                if ((object)script != null)
                {
                    Engine.RefreshEnabled(script);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        // A method waiting to be called by Invoke or InvokeRepeating.
        private sealed class PendingInvoke
        {
            public MonoBehaviour owner;
            public string methodName;
            public float due;
            public float repeatRate;
            public int frame;
            public bool cancelled;
        }

        private static readonly List<PendingInvoke> s_Invokes = new List<PendingInvoke>();

        internal bool m_Awoken;
        internal bool m_Started;
        // OnEnable was sent and OnDisable not yet.
        internal bool m_Live;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        // ---- Invoke ----

        // Calls the method after time seconds of game time (not before the next frame).
        public void Invoke(string methodName, float time)
        {
            AddInvoke(methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            AddInvoke(methodName, time, repeatRate < 0f ? 0f : repeatRate);
        }

        private void AddInvoke(string methodName, float time, float repeatRate)
        {
            PendingInvoke pending = new PendingInvoke();
            pending.owner = this;
            pending.methodName = methodName;
            pending.due = Time.time + time;
            pending.repeatRate = repeatRate;
            pending.frame = Time.frameCount;
            s_Invokes.Add(pending);
        }

        // The frame's Invoke pass: due methods are called, whether the script is enabled or not,
        // until it is destroyed.
        internal static void RunInvokes()
        {
            foreach (PendingInvoke pending in s_Invokes.ToArray())
            {
                if (pending.cancelled)
                {
                    continue;
                }
                if (!pending.owner.IsAlive)
                {
                    s_Invokes.Remove(pending);
                    continue;
                }
                if (pending.frame >= Time.frameCount || Time.time < pending.due)
                {
                    continue;
                }
                if (pending.repeatRate < 0f)
                {
                    s_Invokes.Remove(pending);
                }
                else
                {
                    pending.due += pending.repeatRate;
                    pending.frame = Time.frameCount;
                }
                if (!Engine.CallMessage(pending.owner, pending.methodName, false, null))
                {
                    Debug.LogError("Trying to Invoke method: " + pending.owner.GetType().Name + "." + pending.methodName + " couldn't be called.");
                }
            }
        }

        internal static void ClearInvokes()
        {
            s_Invokes.Clear();
        }

        // ---- Coroutines ----

        // Runs the routine at once up to its first yield; it goes on in later frames until it ends,
        // or this script is destroyed or its GameObject deactivated.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine, null);
        }

        private Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine, methodName);
        }

        public void StopAllCoroutines()
        {
            Coroutine.StopAll(this, null);
        }
    }
}
