/*
 * Matches only a node whose own annotation is an origo line annotation with the chart direction
 * given at construction. Any other node, including an ancestor of such a line, is rejected.
 */
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class OrigoLineSelector : ISyntaxNodeSelector
    {
        #region Constructors

        public OrigoLineSelector(ChartDirection direction)
        {
            Direction = direction;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Fixed at construction and compared by equality with the annotation's direction on each
        /// call.
        /// </summary>
        public ChartDirection Direction { get; }

        #endregion Properties

        #region ISyntaxNodeSelector

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            if (!(path.Current.Annotation is OrigoLineAnnotation annotation))
            {
                return false;
            }

            return annotation.Direction == Direction;
        }

        #endregion ISyntaxNodeSelector
    }
}
