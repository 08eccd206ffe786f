// Stand-in for Microsoft.Office.Core.Font2, from the Office core interop assembly (office.dll, shared by the Office hosts):
// only the members the add-in calls.

namespace Microsoft.Office.Core
{
    public interface Font2
    {
        float BaselineOffset { get; set; }
        MsoTriState Bold { get; set; }
        FillFormat Fill { get; }
        MsoTriState Italic { get; set; }
        string Name { get; set; }
        float Size { get; set; }
        MsoTriState StrikeThrough { get; set; }
        MsoTextUnderlineType UnderlineStyle { get; set; }
    }
}
