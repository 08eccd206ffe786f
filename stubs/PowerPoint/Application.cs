// Stand-in for Microsoft.Office.Interop.PowerPoint.Application, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Application : EApplication_Event
    {
        DocumentWindow ActiveWindow { get; }
        string Build { get; }
        CommandBars CommandBars { get; }
        Presentations Presentations { get; }
        void Quit();
        void StartNewUndoEntry();
        string Version { get; }
    }
}
