// Stand-in for Microsoft.Office.Interop.PowerPoint.EApplication_Event, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface EApplication_Event
    {
        event EApplication_ColorSchemeChangedEventHandler ColorSchemeChanged;
        event EApplication_NewPresentationEventHandler NewPresentation;
        event EApplication_PresentationBeforeSaveEventHandler PresentationBeforeSave;
        event EApplication_PresentationCloseFinalEventHandler PresentationCloseFinal;
        event EApplication_PresentationNewSlideEventHandler PresentationNewSlide;
        event EApplication_PresentationOpenEventHandler PresentationOpen;
        event EApplication_WindowActivateEventHandler WindowActivate;
        event EApplication_WindowDeactivateEventHandler WindowDeactivate;
        event EApplication_WindowSelectionChangeEventHandler WindowSelectionChange;
    }
}
