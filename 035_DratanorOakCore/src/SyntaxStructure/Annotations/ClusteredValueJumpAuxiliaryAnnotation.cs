/*
 * Auxiliary annotation for a value jump in a clustered chart, identified by a from and to
 * category, a from and to series and a chart direction. A null producer is rejected; the keys are
 * stored as given.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class ClusteredValueJumpAuxiliaryAnnotation : IAuxiliarySyntaxAnnotation
{
    public ClusteredValueJumpAuxiliaryAnnotation(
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

    public ModifierAuxiliaryKey AuxiliaryKey { get; }

    public AuxiliaryType AuxiliaryType => AuxiliaryType.ClusteredValueJump;

    public ChartDirection ChartDirection { get; }

    /// <summary>
    /// Both the graphics and the text flag are set in this one value, unlike the CAGR annotation,
    /// which sets only graphics.
    /// </summary>
    public FilterDomain Domain => FilterDomain.Graphics | FilterDomain.Text;

    public StructureDimensionKey FromCategory { get; }

    public SeriesKey FromSeries { get; }

    /// <summary>
    /// Never assigned, so it stays false.
    /// </summary>
    public bool IsFilled { get; }

    public ISyntaxNodeProducer Producer { get; }

    public StructureDimensionKey ToCategory { get; }

    public SeriesKey ToSeries { get; }
}
