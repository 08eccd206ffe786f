/*
 * Internal pane view that adds its ViewType and an IsSamePane identity comparison.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    internal interface IPaneInternal : IPane
    {
        ViewType ViewType { get; }
        bool IsSamePane(IPaneInternal other);
    }
}
