/*
 * Forwards Unity EventSystem pointer and drag callbacks to C# events, so other code can react to
 * input on a scroll surface without implementing the handler interfaces itself. Each handler
 * passes the PointerEventData it receives, unchanged, to the matching event through SafeInvoke.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BelmeZa
{
  public class VirtualScrollDragInput : UnityBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
  {
    public event Action<PointerEventData> BeginDrag;
    public event Action<PointerEventData> Drag;
    public event Action<PointerEventData> EndDrag;

    public event Action<PointerEventData> PointerDown;
    public event Action<PointerEventData> PointerUp;
    public event Action<PointerEventData> PointerEnter;
    public event Action<PointerEventData> PointerExit;

    /// <summary>
    /// Clears every subscriber list before the base teardown, so the destroyed component keeps no
    /// references to its listeners.
    /// </summary>
    protected override void OnDestroy()
    {
      BeginDrag = null;
      Drag = null;
      EndDrag = null;

      PointerDown = null;
      PointerUp = null;
      PointerEnter = null;
      PointerExit = null;
         
      base.OnDestroy();
    }

    /// <summary>
    /// Only the three drag handlers are virtual, so a subclass can override them to filter or
    /// extend dragging. The pointer handlers cannot be overridden and always forward directly.
    /// </summary>
    public virtual void OnBeginDrag(PointerEventData aEventData) { BeginDrag.SafeInvoke(aEventData); }
    public virtual void OnDrag(PointerEventData aEventData) { Drag.SafeInvoke(aEventData); }
    public virtual void OnEndDrag(PointerEventData aEventData) { EndDrag.SafeInvoke(aEventData); }

    public void OnPointerDown(PointerEventData aEventData) { PointerDown.SafeInvoke(aEventData);}
    public void OnPointerUp(PointerEventData aEventData) { PointerUp.SafeInvoke(aEventData); }
    public void OnPointerEnter(PointerEventData aEventData) { PointerEnter.SafeInvoke(aEventData); }
    public void OnPointerExit(PointerEventData aEventData) { PointerExit.SafeInvoke(aEventData); }
  }
}
