/*
 * Internal slide view that exposes the core slide, internal-typed layout and shapes, a
 * selection-change hook, and a background resync that returns a bool.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    internal interface ISlideInternal : ISlide
    {
        PowerPoint.ISlide CoreSlide { get; }
        ICustomLayoutInternal CustomLayout { get; }
        IObjectCollectionInternal Shapes { get; }
        void OnEventSelectionChanged(ISelection selection);
        bool SynchronizeBackgroundColor();
    }
}
