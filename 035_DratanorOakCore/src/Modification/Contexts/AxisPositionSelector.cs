/*
 * Works out an axis node's position from its annotation and accepts the node when that position
 * equals the configured one.
 */
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Elements.Primitives;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class AxisPositionSelector : ISyntaxNodeSelector
    {
        public AxisPositionSelector(Position position)
        {
            Position = position;
        }

        public Position Position { get; }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            Position position;
            switch (path.Current.Annotation)
            {
                // A category axis has no stored position: a horizontal chart direction puts it on
                // the Left, and any other direction puts it on the Bottom.
                case CategoryAxisAnnotation a:
                    position = a.ChartDirection == ChartDirection.Horizontal ? Position.Left : Position.Bottom;
                    break;
                case ValueAxisAnnotation a:
                    position = a.Position;
                    break;
                // Nodes that are not category or value axes are always rejected.
                default:
                    return false;
            }
            return position == Position;
        }
    }
}
