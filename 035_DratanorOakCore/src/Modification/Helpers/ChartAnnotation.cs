/*
 * Marks a canvas-domain syntax node as a chart and records its producer and ChartDirection. The
 * producer must not be null, and IsFilled is initialized to true for every instance.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Helpers
{
    public sealed class ChartAnnotation : ISyntaxNodeAnnotation
    {
        public ChartAnnotation(ISyntaxNodeProducer producer, ChartDirection chartDirection) 
        {
            Producer = producer ?? throw new ArgumentNullException(nameof(producer));
            ChartDirection = chartDirection;
        }

        public ChartDirection ChartDirection { get; }
        public FilterDomain Domain => FilterDomain.Canvas;
        public bool IsFilled { get; } = true;
        public ISyntaxNodeProducer Producer { get; }
    }
}
