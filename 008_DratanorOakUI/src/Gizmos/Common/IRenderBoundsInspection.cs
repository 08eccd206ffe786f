/*
 * Runs a bounds definition against an explicit ProjectResult. The results take the type parameter
 * of the definition, so callers need no cast.
 */
using System.Collections.Immutable;
using Dratanor.Elements.Results;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.UI.Gizmos.Common
{
    public interface IRenderBoundsInspection
    {
        ImmutableArray<T> FindBounds<T>(IRenderBoundsDefinition<T> definition, ProjectResult projectResult)
            where T : IRenderBoundsDefinitionResult;
    }
}
