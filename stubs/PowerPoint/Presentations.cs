// Stand-in for Microsoft.Office.Interop.PowerPoint.Presentations, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Presentations
    {
        Presentation Add(MsoTriState WithWindow = MsoTriState.msoTrue);
        int Count { get; }
        Presentation Open(string FileName, MsoTriState ReadOnly = MsoTriState.msoFalse, MsoTriState Untitled = MsoTriState.msoFalse, MsoTriState WithWindow = MsoTriState.msoTrue);
        Presentation this[object Index] { get; }
    }
}
