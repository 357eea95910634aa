/*
 * Serializable pairing of an RData screen with the ScreenManager layer it is assigned to.
 */
using BelmeZa;

using System;

[Serializable]
public struct RDataAndLayer
{
    public BelmeZa.ScreenManager.Layer m_Layer;
    public RData m_Screen;
}
