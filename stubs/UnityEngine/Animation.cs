// Stand-in for Unity's (legacy) Animation, AnimationState, AnimationClip and AnimationEvent: clips
// have a length and events but no curves, so nothing moves; playing states advance with the frames
// (Time.deltaTime * speed) and their events call gameObject.SendMessage as in Unity. A Once/Default
// clip stops and rewinds at its end, Loop wraps, ClampForever stays at its end and keeps playing.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public enum AnimationBlendMode
    {
        Blend = 0,
        Additive = 1
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    public sealed class AnimationEvent
    {
        public string functionName = "";
        public float time;
        public string stringParameter = "";
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
    }

    public class AnimationClip : Object
    {
        private float m_Length;
        private WrapMode m_WrapMode = WrapMode.Default;
        // Kept in time order (events at the same time in the order they were added).
        private List<AnimationEvent> m_Events = new List<AnimationEvent>();

        public AnimationClip()
        {
            name = "";
        }

        // Object.Instantiate of a clip: a copy with its own event list (the events themselves are
        // shared).
        internal override Object CloneAsset()
        {
            AnimationClip copy = (AnimationClip)base.CloneAsset();
            copy.m_Events = new List<AnimationEvent>(m_Events);
            return copy;
        }

        // Seconds. In Unity the curves give it; here the host sets it.
        public float length
        {
            get { return m_Length; }
            set { m_Length = value < 0f ? 0f : value; }
        }

        public WrapMode wrapMode
        {
            get { return m_WrapMode; }
            set { m_WrapMode = value; }
        }

        public void AddEvent(AnimationEvent evt)
        {
            if (evt == null)
            {
                return;
            }
            int index = m_Events.Count;
            while (index > 0 && m_Events[index - 1].time > evt.time)
            {
                index--;
            }
            m_Events.Insert(index, evt);
        }

        internal List<AnimationEvent> EventList
        {
            get { return m_Events; }
        }
    }

    public sealed class AnimationState
    {
        private readonly string m_Name;
        private readonly AnimationClip m_Clip;
        internal float m_Time;
        internal bool m_Enabled;
        // Events exactly at m_Time fire on the next step (set by Play, Rewind and setting time).
        internal bool m_FromStart;
        // Counts every change a script makes, so an event handler's change stops the step.
        internal int m_Version;
        // Seconds left of a CrossFade's fade-out; the state stops when it runs out.
        internal float m_FadeOut = -1f;
        private float m_Speed = 1.0f;
        private float m_Weight;
        private int m_Layer;
        private WrapMode m_WrapMode;
        private AnimationBlendMode m_BlendMode = AnimationBlendMode.Blend;

        internal AnimationState(string name, AnimationClip clip)
        {
            m_Name = name;
            m_Clip = clip;
            m_WrapMode = clip.wrapMode;
        }

        // A fresh state with the same clip and settings, stopped at its start (for Instantiate).
        internal AnimationState(AnimationState source)
        {
            m_Name = source.m_Name;
            m_Clip = source.m_Clip;
            m_Speed = source.m_Speed;
            m_Layer = source.m_Layer;
            m_WrapMode = source.m_WrapMode;
            m_BlendMode = source.m_BlendMode;
            m_Weight = source.m_Weight;
        }

        public string name
        {
            get { return m_Name; }
        }

        public AnimationClip clip
        {
            get { return m_Clip; }
        }

        public float time
        {
            get { return m_Time; }
            set
            {
                m_Time = value;
                m_FromStart = true;
                m_Version++;
            }
        }

        // time / length (0 for a clip of no length).
        public float normalizedTime
        {
            get { return m_Clip.length > 0f ? m_Time / m_Clip.length : 0f; }
            set { time = value * m_Clip.length; }
        }

        public float speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        public float weight
        {
            get { return m_Weight; }
            set { m_Weight = value; }
        }

        // Whether the state is playing: enabling it plays it from its current time (other states
        // go on), disabling it stops it where it is.
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (value == m_Enabled)
                {
                    return;
                }
                m_Enabled = value;
                m_FadeOut = -1f;
                m_Version++;
                if (value)
                {
                    m_FromStart = true;
                }
            }
        }

        public int layer
        {
            get { return m_Layer; }
            set { m_Layer = value; }
        }

        public WrapMode wrapMode
        {
            get { return m_WrapMode; }
            set { m_WrapMode = value; }
        }

        public AnimationBlendMode blendMode
        {
            get { return m_BlendMode; }
            set { m_BlendMode = value; }
        }

        // Plays from the current time; a state already playing goes on without firing again the
        // events at its present time.
        internal void Start()
        {
            if (!m_Enabled)
            {
                m_FromStart = true;
            }
            m_Enabled = true;
            m_Weight = 1.0f;
            m_FadeOut = -1f;
            m_Version++;
        }

        internal void Halt()
        {
            m_Enabled = false;
            m_Time = 0f;
            m_FadeOut = -1f;
            m_Version++;
        }

        internal void Rewind()
        {
            m_Time = 0f;
            m_FromStart = true;
            m_Version++;
        }
    }

    public class Animation : Behaviour
    {
        private List<AnimationState> m_States = new List<AnimationState>();
        private AnimationClip m_Clip;
        private bool m_PlayAutomatically = true;
        // Set by the first frame or by any script call that plays or stops: playAutomatically
        // applies only before that.
        private bool m_Started;

        // The default clip, played by Play() and by playAutomatically. Setting it adds a state for
        // it when there is none of its name.
        public AnimationClip clip
        {
            get { return m_Clip; }
            set
            {
                m_Clip = value;
                if (value != null && Find(value.name) == null)
                {
                    m_States.Add(new AnimationState(value.name, value));
                }
            }
        }

        public bool playAutomatically
        {
            get { return m_PlayAutomatically; }
            set { m_PlayAutomatically = value; }
        }

        // True while any state plays.
        public bool isPlaying
        {
            get
            {
                foreach (AnimationState state in m_States)
                {
                    if (state.m_Enabled)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        // The state of that name, or null.
        public AnimationState this[string name]
        {
            get { return Find(name); }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null)
            {
                Debug.LogError("Animation.AddClip: the clip is null.");
                return;
            }
            RemoveClip(newName);
            m_States.Add(new AnimationState(newName, clip));
        }

        public void RemoveClip(string clipName)
        {
            AnimationState state = Find(clipName);
            if (state != null)
            {
                state.Halt();
                m_States.Remove(state);
            }
        }

        // Plays the default clip; false when there is none.
        public bool Play()
        {
            return Play(PlayMode.StopSameLayer);
        }

        public bool Play(PlayMode mode)
        {
            m_Started = true;
            if (m_Clip == null)
            {
                return false;
            }
            return Play(m_Clip.name, mode);
        }

        public bool Play(string animation)
        {
            return Play(animation, PlayMode.StopSameLayer);
        }

        // Plays the state from its current time (a state already playing goes on); the other
        // states of its layer (or all, with StopAll) stop and rewind. False, with a warning as
        // Unity logs, when there is no state of that name.
        public bool Play(string animation, PlayMode mode)
        {
            m_Started = true;
            AnimationState target = Find(animation);
            if (target == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState state in m_States)
            {
                if (state != target && state.m_Enabled && (mode == PlayMode.StopAll || state.layer == target.layer))
                {
                    state.Halt();
                }
            }
            target.Start();
            return true;
        }

        public void CrossFade(string animation)
        {
            CrossFade(animation, 0.3f);
        }

        // Plays the state (from its current time when it is not playing) and fades the other
        // playing states of its layer out: they stop and rewind after fadeLength seconds.
        public void CrossFade(string animation, float fadeLength)
        {
            m_Started = true;
            AnimationState target = Find(animation);
            if (target == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return;
            }
            foreach (AnimationState state in m_States)
            {
                if (state != target && state.m_Enabled && state.layer == target.layer && state.m_FadeOut < 0f)
                {
                    if (fadeLength > 0f)
                    {
                        state.m_FadeOut = fadeLength;
                    }
                    else
                    {
                        state.Halt();
                    }
                }
            }
            if (!target.m_Enabled || target.m_FadeOut >= 0f)
            {
                target.Start();
            }
        }

        // Stops every state and rewinds it.
        public void Stop()
        {
            m_Started = true;
            foreach (AnimationState state in m_States)
            {
                state.Halt();
            }
        }

        public void Stop(string name)
        {
            m_Started = true;
            AnimationState state = Find(name);
            if (state != null)
            {
                state.Halt();
            }
        }

        public void Rewind(string name)
        {
            AnimationState state = Find(name);
            if (state != null)
            {
                state.Rewind();
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = Find(name);
            return state != null && state.m_Enabled;
        }

        // Once per frame (while enabled on an active object): playAutomatically plays the default
        // clip on the first frame unless a script already played or stopped something; then each
        // playing state advances and fires the events it passes.
        internal override void EngineTick()
        {
            if (!m_Started)
            {
                m_Started = true;
                if (m_PlayAutomatically && m_Clip != null && !isPlaying)
                {
                    Play();
                }
            }

            // States started or changed by an event handler during this step wait for the next.
            List<AnimationState> playing = new List<AnimationState>();
            List<int> versions = new List<int>();
            foreach (AnimationState state in m_States)
            {
                if (state.m_Enabled)
                {
                    playing.Add(state);
                    versions.Add(state.m_Version);
                }
            }
            float deltaTime = Time.deltaTime;
            for (int i = 0; i < playing.Count; i++)
            {
                AnimationState state = playing[i];
                if (!StillRunning() || state.m_Version != versions[i] || !m_States.Contains(state))
                {
                    continue;
                }
                Advance(state, deltaTime);
                if (StillRunning() && state.m_Version == versions[i] && state.m_FadeOut >= 0f)
                {
                    state.m_FadeOut -= deltaTime;
                    if (state.m_FadeOut <= 0f)
                    {
                        state.Halt();
                    }
                }
            }
        }

        // A clone gets its own states (same clips and settings, stopped) and plays automatically
        // again.
        internal override void CopyFrom(Component source, System.Func<Object, Object> remap)
        {
            base.CopyFrom(source, remap);
            List<AnimationState> states = new List<AnimationState>();
            foreach (AnimationState state in m_States)
            {
                states.Add(new AnimationState(state));
            }
            m_States = states;
            m_Started = false;
        }

        private AnimationState Find(string name)
        {
            foreach (AnimationState state in m_States)
            {
                if (state.name == name)
                {
                    return state;
                }
            }
            return null;
        }

        private bool StillRunning()
        {
            return this != null && enabled && gameObject.activeInHierarchy;
        }

        private static WrapMode EffectiveWrap(AnimationState state)
        {
            WrapMode mode = state.wrapMode;
            if (mode == WrapMode.Default)
            {
                mode = state.clip.wrapMode;
            }
            return mode == WrapMode.Default ? WrapMode.Once : mode;
        }

        // Moves one state on by deltaTime * speed, firing the events passed on the way and
        // applying the wrap mode at the clip's end.
        private void Advance(AnimationState state, float deltaTime)
        {
            int version = state.m_Version;
            float length = state.clip.length;
            float from = state.m_Time;
            bool fromStart = state.m_FromStart;
            state.m_FromStart = false;
            float to = from + deltaTime * state.speed;
            WrapMode mode = EffectiveWrap(state);

            if (to < from)
            {
                // Playing backwards: the time runs down to the start; no events fire.
                state.m_Time = to;
                if (to <= 0f && mode != WrapMode.Loop && mode != WrapMode.PingPong && mode != WrapMode.ClampForever)
                {
                    state.Halt();
                }
                return;
            }

            if (mode == WrapMode.Loop || mode == WrapMode.PingPong)
            {
                if (length <= 0f)
                {
                    state.m_Time = 0f;
                    Fire(state, from, fromStart, 0f, version);
                    return;
                }
                // Each pass through the end fires the rest of the events, then the loop starts
                // again at 0 (events at 0 fire there).
                int passes = 0;
                while (to >= length && passes < 100)
                {
                    state.m_Time = length;
                    if (!Fire(state, from, fromStart, length, version))
                    {
                        return;
                    }
                    to -= length;
                    from = 0f;
                    fromStart = true;
                    passes++;
                }
                if (to >= length)
                {
                    to %= length;
                }
                state.m_Time = to;
                Fire(state, from, fromStart, to, version);
                return;
            }

            if (mode == WrapMode.ClampForever)
            {
                // The time runs on past the end, which is held; the end's events fire once.
                state.m_Time = to;
                float upTo = to < length ? to : length;
                if (upTo >= from)
                {
                    Fire(state, from, fromStart, upTo, version);
                }
                return;
            }

            // Once / Clamp / Default: the events up to the end fire, then the state stops and
            // rewinds.
            if (to >= length)
            {
                state.m_Time = length;
                if (!Fire(state, from, fromStart, length, version))
                {
                    return;
                }
                state.Halt();
                return;
            }
            state.m_Time = to;
            Fire(state, from, fromStart, to, version);
        }

        // Sends the clip's events with from < time <= to (from <= time when fromStart). False when
        // a handler changed the state, or disabled, deactivated or destroyed the animation.
        private bool Fire(AnimationState state, float from, bool fromStart, float to, int version)
        {
            List<AnimationEvent> events = state.clip.EventList;
            if (events.Count == 0)
            {
                return true;
            }
            foreach (AnimationEvent animationEvent in events.ToArray())
            {
                bool passed = animationEvent.time > from || (fromStart && animationEvent.time >= from);
                if (!passed || animationEvent.time > to)
                {
                    continue;
                }
                Send(animationEvent);
                if (!StillRunning() || state.m_Version != version || !m_States.Contains(state))
                {
                    return false;
                }
            }
            return true;
        }

        // Calls functionName on every script of the object, with the event's parameter: the
        // object reference if set, else a non-empty string, else a non-zero float, else a
        // non-zero int, else none.
        private void Send(AnimationEvent animationEvent)
        {
            if (string.IsNullOrEmpty(animationEvent.functionName))
            {
                return;
            }
            object parameter = null;
            if (animationEvent.objectReferenceParameter != null)
            {
                parameter = animationEvent.objectReferenceParameter;
            }
            else if (!string.IsNullOrEmpty(animationEvent.stringParameter))
            {
                parameter = animationEvent.stringParameter;
            }
            else if (animationEvent.floatParameter != 0f)
            {
                parameter = animationEvent.floatParameter;
            }
            else if (animationEvent.intParameter != 0)
            {
                parameter = animationEvent.intParameter;
            }
            if (parameter == null)
            {
                SendMessage(animationEvent.functionName, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                SendMessage(animationEvent.functionName, parameter, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
