// Stand-in for Microsoft.Office.Interop.PowerPoint.Presentations, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Presentations
    {
        Presentation Add(Microsoft.Office.Core.MsoTriState WithWindow = Microsoft.Office.Core.MsoTriState.msoTrue);
        int Count { get; }
        Presentation Open(string FileName, Microsoft.Office.Core.MsoTriState ReadOnly = Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState Untitled = Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState WithWindow = Microsoft.Office.Core.MsoTriState.msoTrue);
        Presentation this[object Index] { get; }
    }
}
