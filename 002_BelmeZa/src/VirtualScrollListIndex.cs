/*
 * Walks the indices Min..Max in a circle, starting at a chosen begin and wrapping past Max back to
 * Min. It works both as an enumerator and through an indexer that maps an offset to a wrapped
 * index. The public paths always set Min to 0, and negative bounds are raised to 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
    public class VirtualScrollListIndex : IEnumerable<int>, IEnumerator<int>
    {
        private int m_Begin;
        private int m_Current;

        public int Min { get; private set; }
        public int Max { get; private set; }

        public VirtualScrollListIndex(int aMax, int aBegin) : this(0, aMax, aBegin)
        {
        }

        private VirtualScrollListIndex(int aMin, int aMax, int aBegin)
        {
            New(aMin, aMax, aBegin);
        }

        public void New(int aMax, int aBegin)
        {
            New(0, aMax, aBegin);
        }

        private void New(int aMin, int aMax, int aBegin)
        {
            Min = Mathf.Max(0, aMin);
            Max = Mathf.Max(0, aMax);
            m_Begin = aBegin;
            m_Current = int.MinValue;
        }

        public int this[int aIndex]
        {
            // With Max 9 and begin 7: offset 0 gives 7, offset 3 wraps to 0, and -1 keeps its sign
            // through the C# remainder and maps to 6; with begin 0, -1 maps to 9.
            get { return OffsetIndex((aIndex - Min) % (Max + 1 - Min)) + Min; }
        }

        private int OffsetIndex(int aIndex)
        {
            int Result;

            if (m_Begin + aIndex > Max)
                Result = (m_Begin + aIndex) - Max - 1;
            else if (m_Begin + aIndex < Min)
                Result = (Max - Mathf.Abs(m_Begin + aIndex) + 1);
            else
                Result = m_Begin + aIndex;

            return Result;
        }

        public int Count
        {
            get { return Max - Min + 1; }
        }

        public void Dispose()
        {
        }

        public bool MoveNext()
        {
            // The first call yields begin itself; later calls step forward and wrap, stopping on
            // the return to begin, so a begin within Min..Max yields Count values.
            if (m_Current == int.MinValue)
            {
                m_Current = m_Begin;
            }
            else
            {
                m_Current++;

                if (m_Current > Max)
                    m_Current = Min;

                if (m_Current == m_Begin)
                    return false;
            }

            return true;
        }

        public void Reset()
        {
            m_Current = int.MinValue;
        }

        public int Current
        {
            get { return m_Current; }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        public IEnumerator<int> GetEnumerator()
        {
            // Returns this same object, and Dispose does nothing, so a second enumeration
            // continues from the shared position unless Reset or New runs first.
            return this;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

    }
}
