using System.Collections.Generic;
using System.Drawing;
using Dratanor.Elements;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    /// <summary>
    /// Draws render artifacts onto a GDI+ surface, such as the EMF picture PowerPoint shows.
    /// </summary>
    public interface IGdiElementsRenderer
    {
        void Render(Graphics graphics, IEnumerable<IRenderArtifact> artifacts);
    }
}
