using System;

namespace Dratanor.Office
{
    /// <summary>
    /// The major and minor fonts of a theme.
    /// </summary>
    public interface IThemeFontScheme : IDisposable
    {
        IThemeFontCollection MajorFont { get; }

        IThemeFontCollection MinorFont { get; }
    }
}
