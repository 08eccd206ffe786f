/*
 * Declares what a shape-range owner must offer. GetWrapped maps an interop ShapeRange to an
 * internal range wrapper and also returns a bool out flag. NotifyDisposed takes such a range
 * wrapper.
 */
using Microsoft.Office.Interop.PowerPoint;

namespace Dratanor.PowerPoint.Internals
{
    internal interface IShapeRangeOwner
    {
        IShapeRangeInternal GetWrapped(Microsoft.Office.Interop.PowerPoint.ShapeRange com_shapeRange, out bool isCaptured);
        void NotifyDisposed(IShapeRangeInternal shapeRange);
    }
}
