/*
 * Joins IPresentation with slide-range ownership and disposal. It also maps an interop
 * CustomLayout to its internal layout wrapper, reporting through an out flag.
 */
using System;

namespace Dratanor.PowerPoint.Internals
{
    internal interface IPresentationInternal : ISlideRangeOwner, IPresentation, IDisposable
    {
        /// <summary>
        /// Hides IPresentation.Slides with a more specific type. Code holding an
        /// IPresentationInternal therefore gets a collection that offers GetWrapped.
        /// </summary>
        new ISlideCollectionInternal Slides { get; }
        ICustomLayoutInternal GetWrapped(Microsoft.Office.Interop.PowerPoint.CustomLayout com_customLayout, out bool isCaptured);
    }
}
