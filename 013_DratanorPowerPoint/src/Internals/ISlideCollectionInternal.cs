/*
 * Adds to ISlideCollection a lookup that maps an interop Slide to its internal slide wrapper, with
 * a bool out flag.
 */
using Dratanor.Office;
using Microsoft.Office.Interop.PowerPoint;

namespace Dratanor.PowerPoint.Internals
{
    internal interface ISlideCollectionInternal : ISlideCollection
    {
        ISlideInternal GetWrapped(Microsoft.Office.Interop.PowerPoint.Slide com_slide, out bool captured);
    }
}
