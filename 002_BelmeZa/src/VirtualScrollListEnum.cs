/*
 * Values used across the list: which end to scroll to, whether an item holds a view, and the
 * scroll axis.
 */
namespace BelmeZa
{
    public static class VirtualScrollListEnum
    {
        public enum EScrollTo
        {
            Start,
            End
        }

        public enum EScrollItemInfoState
        {
            Hidden,
            Visible
        }

        public enum EScrollDirection
        {
            Horizontal,
            Vertical
        }
    }
}
