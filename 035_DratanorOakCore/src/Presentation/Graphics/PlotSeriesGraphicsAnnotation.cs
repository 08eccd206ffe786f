/*
 * Annotation carrying the producer for a plot series, in no filter domain and always filled.
 * Without an Equals override, two instances are equal only when they are the same object.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Presentation.Graphics
{
    public sealed class PlotSeriesGraphicsAnnotation : ISyntaxNodeAnnotation
    {
        public PlotSeriesGraphicsAnnotation(
            ISyntaxNodeProducer producer)
        {
            Producer = producer ?? throw new ArgumentNullException(nameof(producer));
        }

        public FilterDomain Domain => FilterDomain.None;

        public bool IsFilled { get; } = true;

        public ISyntaxNodeProducer Producer { get; }
    }
}
