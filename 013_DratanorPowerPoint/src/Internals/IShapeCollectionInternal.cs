/*
 * Adds to IShapeCollection a lookup from an interop Shape to its IShape, which reports through an
 * out flag.
 */
using Dratanor.Office;

namespace Dratanor.PowerPoint.Internals
{
    internal interface IShapeCollectionInternal : IShapeCollection
    {
        IShape GetWrapped(Microsoft.Office.Interop.PowerPoint.Shape shape, out bool isWrapped);
    }
}
