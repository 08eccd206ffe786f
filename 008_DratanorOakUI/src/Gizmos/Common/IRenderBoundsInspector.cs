/*
 * Unlike IRenderBoundsInspection, FindBounds here takes no ProjectResult. GetOrigo returns an
 * optional pair of position and clipping location for a vector index within a plot definition and
 * page object.
 */
using System.Collections.Immutable;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.UI.Gizmos.Common
{
    public interface IRenderBoundsInspector
    {
        (double position, ClippingLocation location)? GetOrigo(int vectorIndex, PlotDefinitionKey plotDefinitionKey, PageObjectKey pageObjectKey);
        ImmutableArray<T> FindBounds<T>(IRenderBoundsDefinition<T> definition)
            where T : IRenderBoundsDefinitionResult;
    }
}
