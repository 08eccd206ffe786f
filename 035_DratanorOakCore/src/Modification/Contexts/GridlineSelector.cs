/*
 * Accepts a node only when its own annotation is a gridline running in the chart direction given
 * at construction; ancestors are not inspected, so content inside a gridline node is not selected.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using SyntaxAnnotation = Dratanor.Oak.Core.SyntaxStructure.Annotations.SyntaxAnnotation;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class GridlineSelector : ISyntaxNodeSelector
    {
        public GridlineSelector(ChartDirection direction)
        {
            Direction = direction;
        }

        public ChartDirection Direction { get; }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            return path.Current.Annotation is GridlineAnnotation gridlineAnnotation &&
                gridlineAnnotation.ChartDirection == Direction;
        }
    }
}
