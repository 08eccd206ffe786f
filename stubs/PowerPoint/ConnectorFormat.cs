// Stand-in for Microsoft.Office.Interop.PowerPoint.ConnectorFormat, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface ConnectorFormat
    {
        Microsoft.Office.Core.MsoTriState BeginConnected { get; }
        Microsoft.Office.Core.MsoTriState EndConnected { get; }
        Microsoft.Office.Core.MsoConnectorType Type { get; set; }
    }
}
