// Stand-in for Microsoft.Office.Interop.PowerPoint.ConnectorFormat, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface ConnectorFormat
    {
        MsoTriState BeginConnected { get; }
        MsoTriState EndConnected { get; }
        MsoConnectorType Type { get; set; }
    }
}
