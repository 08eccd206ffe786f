/*
 * Graphics-domain CAGR auxiliary annotation for clustered charts, running from one category and
 * series to another in a given chart direction. The endpoints are stored with the non-nullable
 * series key type and exposed through the interface as the nullable one, so callers working
 * through the interface receive the same stored keys.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class ClusteredCagrAuxiliaryAnnotation : ICagrAuxiliarySyntaxAnnotation
{
    public ClusteredCagrAuxiliaryAnnotation(
        ISyntaxNodeProducer producer,
        ModifierAuxiliaryKey auxiliaryKey,
        StructureDimensionKey fromCategory,
        StructureDimensionKey toCategory,
        SeriesKey fromSeries,
        SeriesKey toSeries,
        ChartDirection chartDirection
    )
    {
        Producer = producer ?? throw new ArgumentNullException(nameof(producer));
        AuxiliaryKey = auxiliaryKey;
        FromCategory = fromCategory;
        ToCategory = toCategory;
        FromSeries = fromSeries;
        ToSeries = toSeries;
        ChartDirection = chartDirection;
    }

    /// <summary>
    /// Explicit implementations widen the concrete keys to the nullable type the interface
    /// declares, while the public properties keep the non-nullable type.
    /// </summary>
    SeriesKey? ICagrAuxiliarySyntaxAnnotation.FromSeries => FromSeries;

    SeriesKey? ICagrAuxiliarySyntaxAnnotation.ToSeries => ToSeries;

    public ModifierAuxiliaryKey AuxiliaryKey { get; }

    public AuxiliaryType AuxiliaryType => AuxiliaryType.ClusteredCagr;

    public ChartDirection ChartDirection { get; }

    public FilterDomain Domain => FilterDomain.Graphics;

    public StructureDimensionKey FromCategory { get; }

    public SeriesKey FromSeries { get; }

    /// <summary>
    /// Never assigned, so it is always false.
    /// </summary>
    public bool IsFilled { get; }

    public ISyntaxNodeProducer Producer { get; }

    public StructureDimensionKey ToCategory { get; }

    public SeriesKey ToSeries { get; }
}
