/*
 * Serializable pairing of an RData atlas field with the name of an image to show.
 */
using System;

[Serializable]
public class ComicStripToShow
{
  public BelmeZa.RData m_Atlas;
  public string            m_ImageToShow;
}
