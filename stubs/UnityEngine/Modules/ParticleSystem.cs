// Stand-in for the Unity engine's ParticleSystem: play state and particle lifetime on the game clock; no particles.
using System;

namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		[SerializeField] private float m_Duration = 5f;
		[SerializeField] private bool m_Looping = true;
		[SerializeField] private float m_StartLifetime = 5f;
		[SerializeField] private bool m_PlayOnAwake = true;
		[NonSerialized] private bool m_Playing;
		[NonSerialized] private bool m_Emitting = true;
		[NonSerialized] private float m_StartTime;
		[NonSerialized] private float m_LastEmitTime = float.NegativeInfinity;
		[NonSerialized] private bool m_Woken;
		[NonSerialized] private readonly float m_CreatedTime = Time.time;

		public bool enableEmission
		{
			get { return m_Emitting; }
			set
			{
				Advance();
				m_Emitting = value;
				Advance();
			}
		}

		public void Play()
		{
			Advance();
			if (!m_Playing)
			{
				m_Playing = true;
				m_StartTime = Time.time;
				Advance();
			}
		}

		public void Clear()
		{
			Advance();
			m_LastEmitTime = float.NegativeInfinity;
			Advance();
		}

		// Alive while it plays or while particles it emitted still live.
		public bool IsAlive()
		{
			Advance();
			return m_Playing || Time.time < m_LastEmitTime + m_StartLifetime;
		}

		// Brings the state up to now: a play on awake from creation, emission times, the end of a non-looping run.
		private void Advance()
		{
			if (!m_Woken)
			{
				m_Woken = true;
				if (m_PlayOnAwake)
				{
					m_Playing = true;
					m_StartTime = m_CreatedTime;
				}
			}
			float lNow = Time.time;
			if (m_Playing && !m_Looping && lNow >= m_StartTime + m_Duration)
			{
				m_Playing = false;
				if (m_Emitting)
				{
					m_LastEmitTime = m_StartTime + m_Duration;
				}
			}
			else if (m_Playing && m_Emitting)
			{
				m_LastEmitTime = lNow;
			}
		}
	}
}
