// Stand-in for the Unity engine's AnimationCurve and Keyframe: Hermite curve, clamped at both ends.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float aTime, float aValue)
		{
			time = aTime;
			value = aValue;
			inTangent = 0f;
			outTangent = 0f;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		/// <summary>
		/// The array itself is shared with callers and with the constructor's argument, so changing
		/// it changes the curve; Unity's keys property and constructor copy the keys.
		/// </summary>
		public Keyframe[] keys = new Keyframe[0];

		public AnimationCurve()
		{
		}

		public AnimationCurve(params Keyframe[] aKeys)
		{
			keys = aKeys;
		}

		public int length { get { return keys.Length; } }

		public Keyframe this[int aIndex] { get { return keys[aIndex]; } }

		public float Evaluate(float aTime)
		{
			if (keys == null || keys.Length == 0)
			{
				return 0f;
			}
			Keyframe lFirst = keys[0];
			Keyframe lLast = keys[keys.Length - 1];
			if (aTime <= lFirst.time)
			{
				return lFirst.value;
			}
			if (aTime >= lLast.time)
			{
				return lLast.value;
			}
			int lIndex = 1;
			while (keys[lIndex].time < aTime)
			{
				lIndex++;
			}
			Keyframe lK0 = keys[lIndex - 1];
			Keyframe lK1 = keys[lIndex];
			float lDt = lK1.time - lK0.time;
			if (lDt <= 0f || float.IsInfinity(lK0.outTangent) || float.IsInfinity(lK1.inTangent))
			{
				return lK0.value;
			}
			float lS = (aTime - lK0.time) / lDt;
			float lS2 = lS * lS;
			float lS3 = lS2 * lS;
			return (2f * lS3 - 3f * lS2 + 1f) * lK0.value + (lS3 - 2f * lS2 + lS) * lDt * lK0.outTangent
				+ (-2f * lS3 + 3f * lS2) * lK1.value + (lS3 - lS2) * lDt * lK1.inTangent;
		}
	}
}
