/*
 * Keeps a window of item indices, Begin inclusive and End exclusive, sized at most the desired
 * count, centred on Mid and clamped to the range from 0 to the max end. SetMaxEnd and SetMid
 * recompute the window and raise NeedUpdate. Updated copies the window into the previous values
 * and clears the flag. Repeating the same value returns early and raises nothing.
 */
using UnityEngine;

namespace BelmeZa
{

    public class VirtualScrollIndexBounds
    {
        private readonly int m_MaxDesiredCount;
        private int m_MaxEnd;

        public VirtualScrollIndexBounds(int aMaxDesiredCount)
        {
            m_MaxDesiredCount = aMaxDesiredCount;
            m_MaxEnd = -1;
            Mid = -1;
        }

        public int PreviousBegin { get; private set; }
        public int PreviousEnd { get; private set; }
        public int PreviousMid { get; private set; }

        public int Begin { get; private set; }
        public int End { get; private set; }
        public int Mid { get; private set; }

        public int MaxCount { get; private set; }

        public bool NeedUpdate { get; private set; }

        public bool MidIndexChanged
        {
            get { return Mid != PreviousMid; }
        }

        public void Updated()
        {
            PreviousBegin = Begin;
            PreviousEnd = End;
            PreviousMid = Mid;
            NeedUpdate = false;
        }

        public void SetMaxEnd(int aMaxEnd)
        {
            if (m_MaxEnd == aMaxEnd)
                return;

            m_MaxEnd = aMaxEnd;
            MaxCount = Mathf.Min(m_MaxEnd, m_MaxDesiredCount);
            // With fewer items than desired, the window covers everything from 0; for example, a
            // desired count of 10 with max end 6 gives 0..6.
            End = MaxCount < m_MaxDesiredCount ? MaxCount : Begin + MaxCount;

            if (End >= m_MaxEnd)
            {
                End = m_MaxEnd;
                Begin = Mathf.Max(0, End - MaxCount);
            }

            NeedUpdate = true;
        }

        public void SetMid(int aValue)
        {
            var aOffset = aValue - Mid;
            if (aOffset == 0)
                return;

            Mid = aValue;
            // With a desired count of 10 and max end 25: Mid 3 gives 0..10, and Mid 20 gives
            // 15..25. Mid 24 first gives 19..29, which the clamp below shifts back to 15..25.
            Begin = MaxCount < m_MaxDesiredCount ? 0 : Mathf.Max(0, Mathf.FloorToInt(Mid - MaxCount * 0.5f));
            End = MaxCount < m_MaxDesiredCount ? MaxCount : Begin + MaxCount;

            if (End >= m_MaxEnd)
            {
                End = m_MaxEnd;
                Begin = Mathf.Max(0, End - MaxCount);
            }

            NeedUpdate = true;
        }

        public bool Contains(int aIndex)
        {
            // The upper bound never falls below the desired count, even when End is smaller.
            return aIndex >= Begin && aIndex < Mathf.Max(End, m_MaxDesiredCount);
        }

    }

}
