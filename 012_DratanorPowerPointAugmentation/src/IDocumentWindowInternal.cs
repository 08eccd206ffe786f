/*
 * Gives document windows internal-typed active slide and presentation accessors, plus a
 * Synchronize step.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    internal interface IDocumentWindowInternal : IDocumentWindow
    {
        ISlideInternal ActiveSlide { get; }
        IPresentationInternal Presentation { get; }
        void Synchronize();
    }
}
