using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Elements.Results;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.UI.Gizmos.Common
{
    /// <summary>
    /// Finds what a render bounds definition asks for in the artifacts drawn for its page object: the
    /// data they carry that is of the definition's result type, in drawing order (each render result's
    /// artifacts before its children's). Nothing when the page object is not in the result.
    /// </summary>
    public sealed class ArtifactRenderBoundsInspection : IRenderBoundsInspection
    {
        private readonly IResultInspection _resultInspection;

        public ArtifactRenderBoundsInspection(IResultInspection resultInspection)
        {
            _resultInspection = resultInspection ?? throw new ArgumentNullException(nameof(resultInspection));
        }

        public ImmutableArray<T> FindBounds<T>(IRenderBoundsDefinition<T> definition, ProjectResult projectResult)
            where T : IRenderBoundsDefinitionResult
        {
            var renderResult = _resultInspection.FindRenderResult(projectResult, definition.PageObjectKey);
            if (renderResult == null) return ImmutableArray<T>.Empty;

            return Flatten(renderResult).SelectMany(x => x.Artifacts).Select(x => x.Data).OfType<T>().ToImmutableArray();
        }

        private static IEnumerable<RenderResult> Flatten(RenderResult renderResult)
            => renderResult.ChildResults.SelectMany(Flatten).Prepend(renderResult);
    }
}
