// Stand-in for Unity's AudioSource and AudioClip: nothing is heard, but a playing source's time runs
// with the frames (times pitch) and a clip that is not looped stops when its length has passed.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        private int m_Samples;
        private int m_Frequency = 44100;

        public AudioClip()
        {
            name = "";
        }

        // Seconds: samples / frequency. Setting it sets samples.
        public float length
        {
            get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; }
            set { m_Samples = (int)System.Math.Round(value * m_Frequency); }
        }

        public int frequency
        {
            get { return m_Frequency; }
            set { m_Frequency = value < 0 ? 0 : value; }
        }
    }

    public class AudioSource : Behaviour
    {
        private AudioClip m_Clip;
        private bool m_Playing;
        private bool m_Paused;
        private bool m_Loop;
        private float m_Pitch = 1.0f;
        private float m_Time;
        private bool m_PlayOnAwake = true;
        // Set by the first frame or by any Play/Stop: playOnAwake applies only before that.
        private bool m_Started;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = value; }
        }

        // Seconds into the clip.
        public float time
        {
            get { return m_Time; }
            set { m_Time = value < 0f ? 0f : value; }
        }

        public int timeSamples
        {
            get { return m_Clip != null ? (int)(m_Time * m_Clip.frequency) : 0; }
            set
            {
                if (m_Clip != null && m_Clip.frequency > 0)
                {
                    time = (float)value / m_Clip.frequency;
                }
            }
        }

        // Plays the clip from its start, or on from where Pause left it. Without a clip nothing
        // plays.
        public void Play()
        {
            m_Started = true;
            if (m_Clip == null)
            {
                return;
            }
            if (!m_Paused)
            {
                m_Time = 0f;
            }
            m_Paused = false;
            m_Playing = true;
        }

        public void Stop()
        {
            m_Started = true;
            m_Playing = false;
            m_Paused = false;
            m_Time = 0f;
        }

        // Once per frame: playOnAwake starts the clip on the first frame (unless a script already
        // played or stopped it); a playing clip's time runs on and it stops at its end unless
        // looped, when the time wraps.
        internal override void EngineTick()
        {
            if (!m_Started)
            {
                m_Started = true;
                if (m_PlayOnAwake && m_Clip != null)
                {
                    Play();
                }
                return;
            }
            if (!m_Playing)
            {
                return;
            }
            if (m_Clip == null)
            {
                Stop();
                return;
            }
            float length = m_Clip.length;
            m_Time += Time.deltaTime * (m_Pitch > 0f ? m_Pitch : 0f);
            if (m_Time >= length)
            {
                if (m_Loop && length > 0f)
                {
                    m_Time %= length;
                }
                else
                {
                    Stop();
                }
            }
        }

        // A clone starts as a new source: not playing, playOnAwake still to come.
        internal override void CopyFrom(Component source, System.Func<Object, Object> remap)
        {
            base.CopyFrom(source, remap);
            m_Playing = false;
            m_Paused = false;
            m_Time = 0f;
            m_Started = false;
        }
    }
}
