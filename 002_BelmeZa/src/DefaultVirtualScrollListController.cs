/*
 * Concrete list controller; the generic base, closed over VirtualScrollItemMetaData, supplies all
 * behaviour.
 */
namespace BelmeZa
{
    public class DefaultVirtualScrollListController : AbstractVirtualScrollListController<VirtualScrollItemMetaData>
    {

    }
}
