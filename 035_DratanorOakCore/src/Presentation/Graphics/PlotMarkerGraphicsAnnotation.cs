/*
 * Graphics-domain annotation for plot markers that carries the producer of the marker's nodes.
 * IsFilled has no setter or initializer, so it is always false.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Presentation.Graphics
{
    public sealed class PlotMarkerGraphicsAnnotation : ISyntaxNodeAnnotation
    {
        public PlotMarkerGraphicsAnnotation(
            ISyntaxNodeProducer producer)
        {
            Producer = producer ?? throw new ArgumentNullException(nameof(producer));
        }

        public FilterDomain Domain => FilterDomain.Graphics;

        public bool IsFilled { get; }

        public ISyntaxNodeProducer Producer { get; }

        /// <summary>
        /// Two annotations are equal when their producers are equal. The constructor ensures
        /// Producer is never null, and GetHashCode derives from the producer's hash so it stays
        /// consistent with Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var other = obj as PlotMarkerGraphicsAnnotation;
            if (other is null)
            {
                return false;
            }

            return Producer.Equals(other.Producer);
        }

        public override int GetHashCode()
        {
            return 574367071 + Producer.GetHashCode();
        }
    }
}
