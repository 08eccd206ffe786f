/*
 * Names a dumbbell connector by the syntax paths of its max series, its min series and its
 * annotation.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed record DumbbellConnectorDefinition(ISyntaxNodePath MaxSeries, ISyntaxNodePath MinSeries, SyntaxNodePath<DumbbellConnectorAnnotation> Path)
{
}
