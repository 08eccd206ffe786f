// Stand-in for Microsoft.Office.Interop.PowerPoint.FillFormat, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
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
