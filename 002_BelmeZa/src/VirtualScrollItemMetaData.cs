/*
 * Holds the layout record for one scroll list entry: its index, its bounds, its state and the view
 * item bound to it, if any. Bounds.position is treated as the entry's centre. Left, Right, Top and
 * Bottom offset it by half the size, with y increasing upward. SetTarget binds a view and calls
 * its UnPool, and from then on SetPosition passes each new position to that view. UpdateSize
 * raises SizeChanged with the index. StateChanged fires only when the state actually changes.
 */
using System;
using UnityEngine;

namespace BelmeZa
{
  public class VirtualScrollItemMetaData : IVirtualScrollItemMetaData
  {
    Rect m_Bounds;

    public event Action<int> SizeChanged;
    public event Action<IVirtualScrollItemMetaData> StateChanged;
    public event Action<IVirtualScrollItemMetaData> OnTargetSet;

    public virtual IVirtualScrollItem Target
    {
      get;
      private set;
    }

    public virtual IVirtualScrollEntry Entry
    {
      get;
      set;
    }

    public void ChangeState(VirtualScrollListEnum.EScrollItemInfoState aState)
    {
      if(State == aState)
      {
        return;
      }

      State = aState;
      StateChanged.SafeInvoke(this);
    }

    public virtual Rect Bounds
    {
      get
      {
        return m_Bounds;
      }
    }

    public virtual int Index
    {
      get;
      set;
    }

    public virtual VirtualScrollListEnum.EScrollItemInfoState State
    {
      get;
      private set;
    }

    /// <summary>
    /// Unlike the two-argument overload, this one sets the size through UpdateSize, so SizeChanged
    /// fires with the new index. Both overloads reset the bounds position to zero.
    /// </summary>
    public virtual void Init(Vector2 aSize,IVirtualScrollEntry aEntry ,int aIndex)
    {
      Entry = aEntry;

      m_Bounds = new Rect();

      Index = aIndex;
      UpdateSize(aSize);
    }

    /// <summary>
    /// Removes the OnTargetSet and SizeChanged listeners and calls Destroy on any bound view before
    /// dropping the target and entry references.
    /// </summary>
    public void Destroy()
    {
      OnTargetSet = null;
      SizeChanged = null;
      if(Target.IsNotNull())
      {
        Target.Destroy();
      }

      Target = null;
      Entry = null;
    }

    public virtual void Init(IVirtualScrollEntry aEntry, int aIndex)
    {
      Entry = aEntry;

      m_Bounds = new Rect();

      Index = aIndex;
    }

    /// <summary>
    /// Passing null unbinds the view without raising OnTargetSet. Otherwise UnPool runs before
    /// listeners are notified, so they see the view already bound to this record.
    /// </summary>
    public virtual void SetTarget(IVirtualScrollItem aTarget)
    {
      Target = aTarget;
      if (Target.IsNull())
      {
        return;
      }

      Target.UnPool(this);

      OnTargetSet.SafeInvoke(this);
    }

    public virtual void SetX(float aX)
    {
      SetPosition(aX, Bounds.position.y);
    }

    public virtual void SetY(float aY)
    {
      SetPosition(Bounds.position.x, aY);
    }

    public virtual void SetPosition(float aX, float aY)
    {
      m_Bounds.position = new Vector2(aX, aY);

      if (Target.IsNotNull())
      {
        Target.UpdatePosition(Bounds.position);
      }
    }

    public virtual void UpdateSize(Vector2 aSize)
    {
      m_Bounds.size = aSize;
      SizeChanged.SafeInvoke(Index);
    }

    public virtual Vector2 Size
    {
      get
      {
        return Bounds.size;
      }
    }

    public virtual Vector2 Position
    {
      get
      {
        return Bounds.position;
      }
    }

    public virtual float Width
    {
      get
      {
        return Size.x;
      }
    }

    public virtual float HalfWidth
    {
      get
      {
        return Width * 0.5f;
      }
    }

    public virtual float Height
    {
      get
      {
        return Size.y;
      }
    }

    public virtual float HalfHeight
    {
      get
      {
        return Height * 0.5f;
      }
    }

    public virtual float Left
    {
      get
      {
        // Example: a position x of 100 and a width of 40 give Left 80 and Right 120.
        return Bounds.position.x - HalfWidth;
      }
    }

    public virtual float Right
    {
      get
      {
        return Bounds.position.x + HalfWidth;
      }
    }

    public virtual float Top
    {
      get
      {
        return Bounds.position.y + HalfHeight;
      }
    }

    public virtual float Bottom
    {
      get
      {
        return Bounds.position.y - HalfHeight;
      }
    }

    public virtual object Data
    {
      get
      {
        return Entry.Data;
      }
    }
  }
}
