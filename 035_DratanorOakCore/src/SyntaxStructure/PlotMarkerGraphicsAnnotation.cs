/*
 * Marks a syntax node as plot marker graphics in the Graphics filter domain; IsFilled is always
 * false.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using System;

namespace Dratanor.Oak.Core.SyntaxStructure;


public sealed class PlotMarkerGraphicsAnnotation : ISyntaxNodeAnnotation
{
    public FilterDomain Domain => FilterDomain.Graphics;
    
    public ISyntaxNodeProducer Producer { get; }
    public bool IsFilled { get; } = false;

    public PlotMarkerGraphicsAnnotation(ISyntaxNodeProducer producer)
    {
        Producer = producer ?? throw new ArgumentNullException(nameof(producer));
    }

    /// <summary>
    /// Equality checks reference identity first and then compares the producer alone. The hash also
    /// derives only from the producer, so equal instances hash alike.
    /// </summary>
    public override bool Equals(object? obj)
    {
        if (this == obj)
        {
            return true;
        }
        if (obj is not PlotMarkerGraphicsAnnotation other)
        {
            return false;
        }
        return Producer.Equals(other.Producer);
    }

    public override int GetHashCode() => 574367071 + Producer.GetHashCode();
}
