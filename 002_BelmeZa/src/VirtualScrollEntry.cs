/*
 * Pairs an RData value with an arbitrary data object for one scroll list entry. Destroy drops both
 * references, after which both properties return null.
 */
namespace BelmeZa
{
  public class VirtualScrollEntry : IVirtualScrollEntry
  {
    object m_Data;
    RData m_RData;

    public VirtualScrollEntry(RData aRData, object aData)
    {
      m_RData = aRData;
      m_Data = aData;
    }

    public virtual RData RData
    {
      get
      {
        return m_RData;
      }
    }

    public virtual object Data
    {
      get
      {
        return m_Data;
      }
    }

    public void Destroy()
    {
      m_Data = null;
      m_RData = null;
    }
  }
}
