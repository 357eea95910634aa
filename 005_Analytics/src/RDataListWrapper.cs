/*
 * Serializable wrapper around a list of RData. Count and the indexer pass straight through to the
 * list, so indexes follow the list's bounds.
 */
using System;
using System.Collections.Generic;
using BelmeZa;

[Serializable]
public class RDataListWrapper
{
    public List<RData> RdataList;
    public int Count { get { return RdataList.Count; } }
    public RData this[int index]
    {
        get
        {
            return RdataList[index];
        }
        set
        {
            RdataList[index] = value;
        }
    }
}
