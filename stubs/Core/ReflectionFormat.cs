// Stand-in for Microsoft.Office.Core.ReflectionFormat, from the Office core interop assembly (office.dll, shared by the Office hosts):
// only the members the add-in calls.

namespace Microsoft.Office.Core
{
    public interface ReflectionFormat
    {
        float Blur { get; set; }
        float Offset { get; set; }
        float Size { get; set; }
        float Transparency { get; set; }
        MsoReflectionType Type { get; set; }
    }
}
