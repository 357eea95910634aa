using System;

namespace BelmeZa
{
    /// <summary>
    /// Placeholder component. Its Message points to the controller and positioning behaviour that
    /// replace it.
    /// </summary>
    [Obsolete("Use DefaultVirtualScrollListController instead with a DefaultPositioningBehaviour script")]
    public class VirtualScrollListHorizontal : ObsoleteComponent
    {
        public override string Message
        {
            get { return "Use DefaultVirtualScrollListController instead with a DefaultPositioningBehaviour script"; }
        }
    }
}
