// Stand-in for Microsoft.Office.Interop.PowerPoint.FillFormat, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface FillFormat
    {
        ColorFormat BackColor { get; }
        ColorFormat ForeColor { get; }
        Microsoft.Office.Core.MsoPatternType Pattern { get; }
        void Patterned(Microsoft.Office.Core.MsoPatternType Pattern);
        void Solid();
        float Transparency { get; set; }
        Microsoft.Office.Core.MsoFillType Type { get; }
        void UserPicture(string PictureFile);
        Microsoft.Office.Core.MsoTriState Visible { get; set; }
    }
}
