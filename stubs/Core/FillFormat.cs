// Stand-in for Microsoft.Office.Core.FillFormat, from the Office core interop assembly (office.dll, shared by the Office hosts):
// only the members the add-in calls.

namespace Microsoft.Office.Core
{
    public interface FillFormat
    {
        ColorFormat BackColor { get; }
        ColorFormat ForeColor { get; }
        MsoPatternType Pattern { get; }
        void Patterned(MsoPatternType Pattern);
        void Solid();
        float Transparency { get; set; }
        MsoFillType Type { get; }
        void UserPicture(string PictureFile);
        MsoTriState Visible { get; set; }
    }
}
