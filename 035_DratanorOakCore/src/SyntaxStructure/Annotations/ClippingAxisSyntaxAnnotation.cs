/*
 * Graphics-domain annotation that links a clipping axis to its value axis key, with a marker flag
 * that defaults to true when the caller omits it.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class ClippingAxisSyntaxAnnotation : ISyntaxNodeAnnotation
{
    public ClippingAxisSyntaxAnnotation(ISyntaxNodeProducer producer, ValueAxisKey valueAxisKey, bool showMarker = true)
    {
        Producer = producer ?? throw new ArgumentNullException(nameof(producer));
        ValueAxisKey = valueAxisKey;
        ShowMarker = showMarker;
    }

    public FilterDomain Domain => FilterDomain.Graphics;

    /// <summary>
    /// Never assigned, so it keeps the default false.
    /// </summary>
    public bool IsFilled { get; }

    public ISyntaxNodeProducer Producer { get; }

    public bool ShowMarker { get; }

    public ValueAxisKey ValueAxisKey { get; }
}
