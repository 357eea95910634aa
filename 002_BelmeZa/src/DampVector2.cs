/*
 * Glides a 2D position to a stop by pairing two one-dimensional damped motions. An optional hook
 * can move the natural stopping point, for example to snap it. Start settles the direction and the
 * target, and the private constructor builds the per-axis dampings. Update is then called with the
 * current time until it returns true.
 */
using System;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Runs an independent DampFloat per axis. An axis whose speed is under the epsilon gets null
    /// and counts as finished from the start, staying at its start position.
    /// </summary>
    public class DampVector2
    {
        public const float VELOCITY_EPSILON = 0.001f;

        protected DampFloat m_DampingX;
        protected DampFloat m_DampingY;
        // The last reported value, which an axis without damping keeps.
        protected Vector2 m_Position;

        private DampVector2(Vector2 aSpeed, float aStartTime, Vector2 aStartPosition, Vector2 aEndPosition)
        {
            m_DampingX = DampFloat.StartWithEndPosition(aSpeed.x, aStartTime, aStartPosition.x, aEndPosition.x);
            m_DampingY = DampFloat.StartWithEndPosition(aSpeed.y, aStartTime, aStartPosition.y, aEndPosition.y);
            m_Position = aStartPosition;
        }

        public bool Update(float aCurrentTime, out Vector2 aValue)
        {
            var XFinished = false;
            // A null axis reports its last position: its start, or its end once it finished.
            float XValue = m_Position.x;
            if (m_DampingX == null)
                XFinished = true;
            else
                XFinished = m_DampingX.Update(aCurrentTime, out XValue);

            var YFinished = false;
            float YValue = m_Position.y;
            if (m_DampingY == null)
                YFinished = true;
            else
                YFinished = m_DampingY.Update(aCurrentTime, out YValue);

            // Dropping a finished axis means later Updates report its end and count it as done.
            if (m_DampingX != null && XFinished)
                m_DampingX = null;

            if (m_DampingY != null && YFinished)
                m_DampingY = null;

            var Finished = (XFinished && YFinished);
            aValue = new Vector2(XValue, YValue);
            m_Position = aValue;
            return Finished;
        }

        /// <summary>
        /// The signs of speed and deceleration are forced to agree first, because EndPosition
        /// divides by the deceleration and a mismatched sign would put the natural end behind the
        /// start.
        /// </summary>
        public static DampVector2 Start(Vector2 aSpeed, Vector2 aDeceleration, float aCurrentTime, Vector2 aCurrentPosition, Func<Vector2, Vector2> aEndPosition)
        {
            aDeceleration.x = (aSpeed.x < 0) ? -Mathf.Abs(aDeceleration.x) : Mathf.Abs(aDeceleration.x);
            aDeceleration.y = (aSpeed.y < 0) ? -Mathf.Abs(aDeceleration.y) : Mathf.Abs(aDeceleration.y);

            var TargetPosition = aEndPosition(EndPosition(aSpeed, aDeceleration, aCurrentPosition));

            // The hook may place the target behind the start, so each speed is turned to point at
            // the target, the deceleration is re-signed to match, and the target is recomputed.
            // For example, a hook that maps every end to -20 flips an x speed of 10 starting at 0
            // to -10.
            aSpeed.x = (aCurrentPosition.x > TargetPosition.x) ? -Mathf.Abs(aSpeed.x) : Mathf.Abs(aSpeed.x);
            aSpeed.y = (aCurrentPosition.y > TargetPosition.y) ? -Mathf.Abs(aSpeed.y) : Mathf.Abs(aSpeed.y);

            aDeceleration.x = (aSpeed.x < 0) ? -Mathf.Abs(aDeceleration.x) : Mathf.Abs(aDeceleration.x);
            aDeceleration.y = (aSpeed.y < 0) ? -Mathf.Abs(aDeceleration.y) : Mathf.Abs(aDeceleration.y);
            TargetPosition = aEndPosition(EndPosition(aSpeed, aDeceleration, aCurrentPosition));


            // Each axis then gets the deceleration that stops it exactly on the hooked target
            // rather than on the natural end.
            return Start(aSpeed, aCurrentTime, aCurrentPosition, TargetPosition);
        }

        public static DampVector2 Start(Vector2 aSpeed, Vector2 aDeceleration, float aCurrentTime, Vector2 aCurrentPosition)
        {
            return Start(aSpeed, aDeceleration, aCurrentTime, aCurrentPosition, a => a);
        }

        public static DampVector2 Start(Vector2 aSpeed, float aCurrentTime, Vector2 aCurrentPosition, Vector2 aEndPosition)
        {
            // This check uses the combined magnitude, so a single axis can still fall below the
            // epsilon and get no damping of its own.
            if (aSpeed.magnitude < VELOCITY_EPSILON)
                return null;

            return new DampVector2(aSpeed, aCurrentTime, aCurrentPosition, aEndPosition);
        }
        public static Vector2 EndPosition(Vector2 aSpeed, Vector2 aDeceleration, Vector2 aCurrentPosition)
        {
            return new Vector2(DampFloat.EndPosition(aSpeed.x, aDeceleration.x, aCurrentPosition.x), DampFloat.EndPosition(aSpeed.y, aDeceleration.y, aCurrentPosition.y));
        }

    }
}
