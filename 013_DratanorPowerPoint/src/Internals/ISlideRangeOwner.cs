/*
 * Declares what a slide-range owner must offer. GetWrapped maps an interop SlideRange to an
 * internal range wrapper with a bool out flag. NotifyDisposed takes such a range wrapper.
 */
using Microsoft.Office.Interop.PowerPoint;

namespace Dratanor.PowerPoint.Internals
{
    internal interface ISlideRangeOwner
    {
        ISlideRangeInternal GetWrapped(Microsoft.Office.Interop.PowerPoint.SlideRange com_slideRange, out bool isCaptured);
        void NotifyDisposed(ISlideRangeInternal slideRange);
    }
}
