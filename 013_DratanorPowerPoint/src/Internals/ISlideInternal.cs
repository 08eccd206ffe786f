/*
 * Joins ISlide with shape-range ownership and disposal. Its Shapes hides the ISlide version and
 * returns the internal shape collection.
 */
using Dratanor.Office;
using System;

namespace Dratanor.PowerPoint.Internals
{
    internal interface ISlideInternal : IShapeRangeOwner, ISlide, IDisposable
    {
        new IShapeCollectionInternal Shapes { get; }
    }
}
