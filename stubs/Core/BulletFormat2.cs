// Stand-in for Microsoft.Office.Core.BulletFormat2, from the Office core interop assembly (office.dll, shared by the Office hosts):
// only the members the add-in calls.

namespace Microsoft.Office.Core
{
    public interface BulletFormat2
    {
        int Character { get; set; }
        Font2 Font { get; }
        MsoNumberedBulletStyle Style { get; set; }
        MsoBulletType Type { get; set; }
        MsoTriState Visible { get; set; }
    }
}
