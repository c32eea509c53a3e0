// Stand-in for Unity's (legacy) ParticleEmitter: no particle is drawn or moved, but emitted
// particles are counted in particleCount and each lives maxEnergy seconds. While `emit` is on the
// emitter adds (minEmission + maxEmission) / 2 particles a second; Emit() adds that many at once.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleEmitter : Component
    {
        private bool m_Enabled = true;
        private bool m_Emit = true;
        private float m_MinEnergy = 3.0f;
        private float m_MaxEnergy = 3.0f;
        private float m_MinEmission = 50.0f;
        private float m_MaxEmission = 50.0f;
        // Living particles, in batches emitted together: count and age in seconds.
        private List<int> m_BatchCounts = new List<int>();
        private List<float> m_BatchAges = new List<float>();
        // Fractions of a particle owed by continuous emission.
        private float m_Owed;

        // A disabled emitter neither emits nor ages its particles.
        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool emit
        {
            get { return m_Emit; }
            set { m_Emit = value; }
        }

        public float minEnergy
        {
            get { return m_MinEnergy; }
            set { m_MinEnergy = value; }
        }

        public int particleCount
        {
            get
            {
                int total = 0;
                foreach (int count in m_BatchCounts)
                {
                    total += count;
                }
                return total;
            }
        }

        // Emits (minEmission + maxEmission) / 2 particles, rounded.
        public void Emit()
        {
            Emit(Mathf.RoundToInt((m_MinEmission + m_MaxEmission) * 0.5f));
        }

        public void Emit(int count)
        {
            if (count > 0)
            {
                m_BatchCounts.Add(count);
                m_BatchAges.Add(0f);
            }
        }

        // Once per frame: particles age and die after maxEnergy seconds; `emit` adds new ones.
        internal override void EngineTick()
        {
            if (!m_Enabled)
            {
                return;
            }
            float deltaTime = Time.deltaTime;
            for (int i = m_BatchAges.Count - 1; i >= 0; i--)
            {
                m_BatchAges[i] += deltaTime;
                if (m_BatchAges[i] >= m_MaxEnergy)
                {
                    m_BatchAges.RemoveAt(i);
                    m_BatchCounts.RemoveAt(i);
                }
            }
            if (m_Emit)
            {
                m_Owed += (m_MinEmission + m_MaxEmission) * 0.5f * deltaTime;
                int count = (int)m_Owed;
                m_Owed -= count;
                Emit(count);
            }
            else
            {
                m_Owed = 0f;
            }
        }

        // A clone starts with no particles of its own.
        internal override void CopyFrom(Component source, System.Func<Object, Object> remap)
        {
            base.CopyFrom(source, remap);
            m_BatchCounts = new List<int>();
            m_BatchAges = new List<float>();
            m_Owed = 0f;
        }
    }
}
