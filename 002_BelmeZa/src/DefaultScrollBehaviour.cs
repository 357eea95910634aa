/*
 * Obsolete placeholder component: the attribute warns at compile time, and Message hands the same
 * replacement text to its base.
 */
using System;

namespace BelmeZa
{
    [Obsolete("Use VerticalScrollBehaviour or HorizontalScrollBehaviour instead")]
    public class DefaultScrollBehaviour : ObsoleteComponent
    {
        public override string Message
        {
            get { return "Use VerticalScrollBehaviour or HorizontalScrollBehaviour instead"; }
        }
    }
}
