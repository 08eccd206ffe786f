// Stand-in for Microsoft.Office.Core.GlowFormat, from the Office core interop assembly (office.dll, shared by the Office hosts):
// only the members the add-in calls.

namespace Microsoft.Office.Core
{
    public interface GlowFormat
    {
        ColorFormat Color { get; }
        float Radius { get; set; }
        float Transparency { get; set; }
    }
}
