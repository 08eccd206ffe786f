/*
 * Describes a shape's fill. Pattern and Type are read-only, and the only members here that change
 * the fill kind are Patterned, Solid and UserPicture; transparency and visibility can be set
 * directly.
 */
using Dratanor.Office;

namespace Dratanor.PowerPoint
{
    public interface IFillFormat
    {
        IColorFormat BackColor { get; }
        IColorFormat ForeColor { get; }
        PatternType Pattern { get; }
        float Transparency { get; set; }
        FillType Type { get; }
        bool Visible { get; set; }

        void Patterned(PatternType pattern);
        void Solid();
        void UserPicture(string pictureFile);
    }
}
