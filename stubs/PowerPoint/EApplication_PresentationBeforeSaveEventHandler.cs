// Stand-in for Microsoft.Office.Interop.PowerPoint.EApplication_PresentationBeforeSaveEventHandler, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public delegate void EApplication_PresentationBeforeSaveEventHandler(Presentation Pres, ref bool Cancel);
}
