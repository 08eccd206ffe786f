/*
 * Computes the area needed to draw an element together with all of its render artifacts.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using System.Collections.Generic;

namespace Dratanor.Elements.Modules;

public class ArtifactRenderingModule
{
    /// <summary>
    /// Starts from the initial bounds and widens them with SurroundingRectangle for each artifact's
    /// draw bounds. An empty sequence returns the initial bounds unchanged.
    /// </summary>
    public static Rectangle GetDrawBounds(Rectangle initialBounds, IEnumerable<IRenderArtifact> artifacts)
    {
        var finalBounds = initialBounds;
        foreach (var artifact in artifacts)
        {
            var drawBounds = artifact.GetDrawBounds();
            finalBounds = finalBounds.SurroundingRectangle(drawBounds);
        }
        return finalBounds;
    }
}
