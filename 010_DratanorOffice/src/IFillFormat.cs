/*
 * Contract for reading and changing a fill: its colours, pattern, transparency, kind and
 * visibility, plus methods named for pattern, solid and picture fills. Instances are disposable.
 */
using Dratanor.Office.Core;
using System;

namespace Dratanor.Office
{
    /// <summary>
    /// The fill of a font.
    /// </summary>
    public interface IFillFormat : IDisposable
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
