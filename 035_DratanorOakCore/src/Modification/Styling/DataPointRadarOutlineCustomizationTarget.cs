/*
 * Identifies the radar outline drawn for one data point, given by series and category, as a
 * styling target. The selector it returns is built once from the two keys and kept in a private
 * field for later calls. Equality and hashing use both keys. IsSubsetOf reports whether an
 * all-series outline target, an outline target for the same series, or an identical point outline
 * covers this one. The nested Serializer stores only the two keys.
 */
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using System;
using System.Collections.Generic;


namespace Dratanor.Oak.Core.Modification.Styling;

/// <summary>
/// Represents a specific radar chart outline for a data point.
/// </summary>
public sealed class DataPointRadarOutlineCustomizationTarget(
    SeriesKey seriesKey,
    StructureDimensionKey categoryKey) : IStaticCustomizationTarget
{
    #region Fields

    /// <summary>
    /// Holds the selector after the first GetSelector call; it is not registered with the
    /// serializer, so a deserialized instance also builds it when first asked.
    /// </summary>
    private AllSelector? _selector;

    #endregion

    #region Public Properties

    public StructureDimensionKey CategoryKey { get; } = categoryKey;

    public SeriesKey SeriesKey { get; } = seriesKey;

    #endregion

    #region Public Methods

    #region Equals / GetHashCode

    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (ReferenceEquals(other, this)) return true;

        if (other is null) return false;

        return other is DataPointRadarOutlineCustomizationTarget o
            && SeriesKey.Equals(o.SeriesKey)
            && CategoryKey.Equals(o.CategoryKey);
    }

    public override bool Equals(object? obj)
    {
        if (obj == this) return true;

        if (obj is null) return false;

        return obj is IStaticCustomizationTarget a && Equals(a);
    }

    public override int GetHashCode()
    {
        var hashCode = -1462891947;
        hashCode = hashCode * -1521134295 + EqualityComparer<SeriesKey>.Default.GetHashCode(SeriesKey);
        hashCode = hashCode * -1521134295 + EqualityComparer<StructureDimensionKey>.Default.GetHashCode(CategoryKey);
        return hashCode;
    }

    #endregion

    #region ISerializableStyleTarget

    /// <summary>
    /// The ??= assignment builds the selector only while the field is null and returns the same
    /// instance afterwards; reusing it holds because both keys are get-only and cannot change. The
    /// selector matches PlotSeriesGraphicsAnnotation nodes among descendants of the series,
    /// together with a selector built from the category key.
    /// </summary>
    public ISyntaxNodeSelector GetSelector()
        => _selector ??= new AllSelector(
                new AnnotationTypeSelector<PlotSeriesGraphicsAnnotation>(),
                new DescendantsOfSelector(new SpesificSeriesSelector(SeriesKey)),
                new DescendantOfCategorySelector(CategoryKey)
                );

    /// <summary>
    /// A series outline target covers this point only when its series key matches; point outline
    /// targets must also match the category key, and any other type yields false.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target)
        => target switch
        {
            AllSeriesRadarOutlineCustomizationTarget => true,
            SeriesRadarOutlineCustomizationTarget t
                => t.SeriesKey == SeriesKey,
            DataPointRadarOutlineCustomizationTarget t
                => t.SeriesKey == SeriesKey && t.CategoryKey == CategoryKey,
            _ => false
        };

    #endregion


    #endregion

    /// <summary>
    /// Serializer for <see cref="DataPointRadarOutlineCustomizationTarget"/>.
    /// Skips the constructor when deserializing.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<DataPointRadarOutlineCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<SeriesKey>(0, nameof(DataPointRadarOutlineCustomizationTarget.SeriesKey));
            RegisterMember<StructureDimensionKey>(1, nameof(DataPointRadarOutlineCustomizationTarget.CategoryKey));
        }
    }
}
