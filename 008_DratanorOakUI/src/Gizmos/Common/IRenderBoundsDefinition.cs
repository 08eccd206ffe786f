/*
 * A bounds query for one page object. TOutput is covariant, so a definition with a more derived
 * result type can be used where its base result type is expected.
 */
using System.Collections.Immutable;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.UI.Gizmos.Common
{
    public interface IRenderBoundsDefinition<out TOutput>
        where TOutput : IRenderBoundsDefinitionResult
    {
        PageObjectKey PageObjectKey { get; }
    }
}
