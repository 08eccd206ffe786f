/*
 * Internal view of a window whose DocumentWindow is narrowed to the internal document window type.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    internal interface IApplicationWindowInternal : IApplicationWindow
    {
        new IDocumentWindowInternal DocumentWindow { get; }
    }
}
