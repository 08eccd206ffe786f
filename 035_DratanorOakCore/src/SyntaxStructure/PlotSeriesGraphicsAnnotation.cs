/*
 * Marks a syntax node as series graphics with no filter domain. IsFilled is always true, and only
 * the producer, which must not be null, varies.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using System;

namespace Dratanor.Oak.Core.SyntaxStructure;


public sealed class PlotSeriesGraphicsAnnotation : ISyntaxNodeAnnotation
{
    public FilterDomain Domain => FilterDomain.None;
    
    public ISyntaxNodeProducer Producer { get; }
    public bool IsFilled { get; } = true;

    public PlotSeriesGraphicsAnnotation(ISyntaxNodeProducer producer)
    {
        Producer = producer ?? throw new ArgumentNullException(nameof(producer));
    }

}
