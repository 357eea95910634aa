/*
 * Models a one-dimensional glide that starts at a speed, slows along a parabola until it stops,
 * and then snaps to a chosen end position. Start derives the end position from the speed and the
 * deceleration. StartWithEndPosition instead derives the deceleration needed to stop exactly at a
 * given end. Each Update evaluates the curve at an absolute time and reports whether the turning
 * point has passed.
 */
using UnityEngine;

namespace BelmeZa
{
    public class DampFloat
    {
        public const float VELOCITY_EPSILON = 0.001f;

        private readonly float m_StartSpeed;
        private readonly float m_Deceleration;
        private readonly float m_StartPosition;
        private readonly float m_StartTime;
        private readonly float m_EndPosition;

        private float m_LastDelta;

        public DampFloat(float aStartSpeed, float aDeceleration, float aStartTime, float aStartPosition, float aEndPosition)
        {

            m_StartSpeed = aStartSpeed;
            m_Deceleration = aDeceleration;
            m_StartTime = aStartTime;
            m_StartPosition = aStartPosition;
            m_EndPosition = aEndPosition;
            // Seeds the last delta at the far end of the float range, so the first Update always
            // counts as moving toward the peak.
            m_LastDelta = aStartSpeed < 0 ? float.MaxValue : float.MinValue;
        }

        public bool Update(float aCurrentTime, out float aValue)
        {
            var Temp = aCurrentTime - m_StartTime;
            // Delta = v·t − a·t², which peaks at t = v/(2a) with delta v²/(4a); for example, v 10
            // and a 0.5 peak at t 10 with delta 50.
            var Delta = m_StartSpeed * Temp - m_Deceleration * (Temp * Temp);
            aValue = m_StartPosition + Delta;

            // The glide is still moving while the delta keeps growing in the direction of the
            // speed; once it stops growing, the value snaps to the end and true is returned. A
            // speed of exactly zero goes straight to the end.
            if ((m_StartSpeed < 0 && m_LastDelta > Delta) || (m_StartSpeed > 0 && m_LastDelta < Delta))
            {
                m_LastDelta = Delta;
                return false;
            }

            aValue = m_EndPosition;
            return true;
        }

        public static DampFloat Start(float aSpeed, float aDeceleration, float aCurrentTime, float aCurrentPosition)
        {
            aDeceleration = (aSpeed < 0) ? -Mathf.Abs(aDeceleration) : Mathf.Abs(aDeceleration);

            var TargetPosition = EndPosition(aSpeed, aDeceleration, aCurrentPosition);
            return StartWithEndPosition(aSpeed, aCurrentTime, aCurrentPosition, TargetPosition);
        }

        public static DampFloat StartWithEndPosition(float aSpeed, float aCurrentTime, float aCurrentPosition, float aEndPosition)
        {
            // Near-zero speeds give null instead of a damping instance, so callers must handle a
            // missing result.
            if (Mathf.Abs(aSpeed) < VELOCITY_EPSILON)
                return null;

            var Deceleration = DecelerationToReachTarget(aSpeed, aCurrentPosition, aEndPosition);
            return new DampFloat(aSpeed, Deceleration, aCurrentTime, aCurrentPosition, aEndPosition);
        }

        public static float EndPosition(float aSpeed, float aDeceleration, float aCurrentPosition)
        {
            var EndPosition = (aSpeed * aSpeed) / (4 * aDeceleration) + aCurrentPosition;
            return EndPosition;
        }

        public static float DecelerationToReachTarget(float aSpeed, float aCurrentPosition, float aEndPosition)
        {
            return DecelerationToReachTarget(aSpeed, aEndPosition - aCurrentPosition);
        }

        public static float DecelerationToReachTarget(float aSpeed, float aDistance)
        {
            // Inverse of EndPosition: a distance of 50 at speed 10 gives 100/200 = 0.5, and the
            // sign follows the speed so that the parabola bends back toward the start.
            float Deceleration = (aSpeed * aSpeed) / (4f * aDistance);

            return aSpeed < 0 ? -Mathf.Abs(Deceleration) : Mathf.Abs(Deceleration);
        }
    }
}
