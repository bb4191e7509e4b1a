using System;
using System.Collections;
using UnityEngine;

namespace MelriLor.Core
{
    public static class SmoothingUtilities
    {
        public static Smoother FloatLerp(MonoBehaviour host, float from, float to, float duration, Action<float> onValue)
        {
            return new Smoother(host, from, to, duration, onValue);
        }

        // Runs a value from one end to the other over a duration, as a coroutine on its host.
        public class Smoother
        {
            private readonly MonoBehaviour m_host;
            private readonly float m_from;
            private readonly float m_to;
            private readonly float m_duration;
            private readonly Action<float> m_onValue;
            private Coroutine m_coroutine;

            public Smoother(MonoBehaviour host, float from, float to, float duration, Action<float> onValue)
            {
                m_host = host;
                m_from = from;
                m_to = to;
                m_duration = duration;
                m_onValue = onValue;
            }

            public float Delay { get; set; }

            public float MaxValue
            {
                get { return m_to; }
            }

            public void Play()
            {
                Stop();
                m_coroutine = m_host.StartCoroutine(Run());
            }

            public void Stop()
            {
                if (m_coroutine != null && m_host != null)
                {
                    m_host.StopCoroutine(m_coroutine);
                }
                m_coroutine = null;
            }

            private IEnumerator Run()
            {
                for (float waited = 0f; waited < Delay; waited += Time.unscaledDeltaTime)
                {
                    yield return null;
                }
                for (float time = 0f; time < m_duration; time += Time.unscaledDeltaTime)
                {
                    m_onValue(Mathf.Lerp(m_from, m_to, time / m_duration));
                    yield return null;
                }
                m_onValue(m_to);
                m_coroutine = null;
            }
        }
    }
}
