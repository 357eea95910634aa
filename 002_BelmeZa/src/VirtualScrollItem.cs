/*
 * A pooled UI view for one scroll list slot. UnPool binds it to a metadata record and sets its
 * RectTransform to that record's size, UpdatePosition moves it, and Pool or Destroy unbind the
 * metadata. Size reads the current rect, not the metadata.
 */
using UnityEngine;

namespace BelmeZa
{
  public class VirtualScrollItem : UnityBehaviour, IVirtualScrollItem
  {
    public bool m_IsDraggable;

    /// <summary>
    /// Casts transform to RectTransform, so the item must sit on a GameObject with a RectTransform,
    /// or the cast throws.
    /// </summary>
    protected virtual RectTransform RectTransform
    {
      get
      {
        return (RectTransform)transform;
      }
    }

    protected override void OnDestroy()
    {
      Destroy();
      base.OnDestroy();
    }

    public void Destroy()
    {
      MetaData = null;
    }

    public IVirtualScrollItemMetaData MetaData
    {
      get;
      private set;
    }

    public virtual Vector2 Size
    {
      get
      {
        var rect = RectTransform.rect;
        return new Vector2(rect.width, RectTransform.rect.height);
      }
    }

    public virtual void UpdatePosition(Vector2 aPosition)
    {
      transform.localPosition = aPosition;
    }

    public virtual bool IsDraggable
    {
      get
      {
        return m_IsDraggable;
      }
    }

    Transform IVirtualScrollItem.transform
    {
      get
      {
        return transform;
      }
    }

    public virtual void Pool()
    {
      MetaData = null;
    }

    public virtual void UnPool(IVirtualScrollItemMetaData aMetaData)
    {
      MetaData = aMetaData;
      RectTransform.sizeDelta = aMetaData.Size;
    }

    public virtual void SetParent(Transform aParent)
    {
      transform.SetParent(aParent, false);
    }
  }
}
