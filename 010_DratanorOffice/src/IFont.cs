using System;

namespace Dratanor.Office
{
    /// <summary>
    /// The font of a text range or bullet.
    /// </summary>
    public interface IFont : IDisposable
    {
        float BaselineOffset { get; set; }

        bool Bold { get; set; }

        IFillFormat Fill { get; }

        bool Italic { get; set; }

        string Name { get; set; }

        float Size { get; set; }

        bool StrikeThrough { get; set; }

        bool Underline { get; set; }
    }
}
