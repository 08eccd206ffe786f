/*
 * Annotation for a filled graphics node with no filter domain; it only holds its producer, which
 * must not be null.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class OrigoFillGraphicsAnnotation : ISyntaxNodeAnnotation
{
    public OrigoFillGraphicsAnnotation(ISyntaxNodeProducer producer)
    {
        Producer = producer ?? throw new ArgumentNullException(nameof(producer));
    }

    public FilterDomain Domain => FilterDomain.None;

    public bool IsFilled => true;

    public ISyntaxNodeProducer Producer { get; }
}
