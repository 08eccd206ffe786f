/*
 * Describes an annotation on a syntax node: its filter domain, whether it is filled, and the
 * producer behind it.
 */
using System.Collections.Immutable;
using Dratanor.Data;
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.SyntaxStructure;

public interface ISyntaxNodeAnnotation
{
    FilterDomain Domain { get; }

    bool IsFilled { get; }

    ISyntaxNodeProducer Producer { get; }
}
