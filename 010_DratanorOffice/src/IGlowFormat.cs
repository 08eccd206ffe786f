using Dratanor.Office.Core;
using System;

namespace Dratanor.Office
{
    /// <summary>
    /// The glow effect of a shape.
    /// </summary>
    public interface IGlowFormat : IDisposable
    {
        IColorFormat Color { get; }

        float Radius { get; set; }

        float Transparency { get; set; }
    }
}
