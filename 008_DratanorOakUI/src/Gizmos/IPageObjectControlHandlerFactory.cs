/*
 * Creates a control handler for a page object from a scale service, a lockable visual state
 * service, a highlight brush selector and a cell toolbox producer. The focus detector service is
 * set through a separate call, not passed to each Create.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.UI.Behaviors;
using Dratanor.Oak.UI.Scaling;
using Dratanor.Oak.UI.Services;

namespace Dratanor.Oak.UI.Gizmos
{
    public interface IPageObjectControlHandlerFactory
    {
        IPageObjectControlHandler Create(
            PageObjectKey pageObjectKey,
            IScaleService scaleService,
            LockableVisualStateService visualStateService,
            BrushSelector highlightBrushSelector,
            ICellToolboxProducer cellToolboxProducer);

        void SetFocusDetectorService(IFocusDetectorService focusDetectorService);
    }
}
