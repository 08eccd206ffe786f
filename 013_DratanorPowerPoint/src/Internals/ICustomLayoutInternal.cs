/*
 * Joins the custom layout contract with shape-range ownership, shape parenthood and disposal. It
 * also exposes the underlying interop CustomLayout through CoreLayout.
 */
using Microsoft.Office.Interop.PowerPoint;
using System;

namespace Dratanor.PowerPoint.Internals
{
    internal interface ICustomLayoutInternal : IShapeRangeOwner, IShapeParent, ICustomLayout, IDisposable
    {
        Microsoft.Office.Interop.PowerPoint.CustomLayout CoreLayout { get; }
    }
}
