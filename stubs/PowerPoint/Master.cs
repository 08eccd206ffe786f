// Stand-in for Microsoft.Office.Interop.PowerPoint.Master, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Master
    {
        CustomerData CustomerData { get; }
        CustomLayouts CustomLayouts { get; }
        Guides Guides { get; }
        OfficeTheme Theme { get; }
    }
}
