/*
 * Describes a CAGR auxiliary for a clustered chart as an immutable record that links a source
 * category and series to a target category and series. Apply appends a
 * ClusteredCagrAuxiliaryAnnotation node under the plot and then adds the shared auxiliary label
 * nodes. Invert swaps the endpoints, WithKey copies the record with a new key, and the nested
 * serializer writes all six positional values by index.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using System;
using System.Buffers;
using System.Linq;

namespace Dratanor.Oak.Core.Modification.Modifiers;

public sealed record ClusteredCagrModifierAuxiliary(ModifierAuxiliaryKey Key, Tables.StructureDimensionKey FromCategory, Tables.StructureDimensionKey ToCategory, SeriesKey FromSeries, SeriesKey ToSeries, int Version) : IClusteredModifierAuxiliary, ICagrModifierAuxiliary
{
    /// <summary>
    /// Create stamps this value, so its instances pass false as the last argument of
    /// InjectAuxiliaryLabelNodes. A record holding Version 0 makes Apply pass true instead.
    /// </summary>
    public const int CurrentVersion = 1;

    public static ClusteredCagrModifierAuxiliary Create(ModifierAuxiliaryKey key, Oak.Core.Tables.StructureDimensionKey fromCategory, Oak.Core.Tables.StructureDimensionKey toCategory, SeriesKey fromSeries, SeriesKey toSeries)
    {
        return new ClusteredCagrModifierAuxiliary(key, fromCategory, toCategory, fromSeries, toSeries, CurrentVersion);
    }

    #region ICagrModifierAuxiliary
    /// <summary>
    /// These expose the record's series through the interface's nullable-typed members.
    /// </summary>
    SeriesKey? ICagrModifierAuxiliary.FromSeries => FromSeries;
    SeriesKey? ICagrModifierAuxiliary.ToSeries => ToSeries;
    #endregion ICagrModifierAuxiliary

    public AuxiliaryType AuxiliaryType => AuxiliaryType.ClusteredCagr;

    public string? Description => "CAGR";

    bool IsVersion(int version) => Version == version;

    public ISyntaxPackage Apply(ISyntaxPackage package, PlotDefinitionProducer owner, IPlotSyntaxAnnotation plotAnnotation, ISyntaxNodeSelector plotNodeSelector, StaticPlotStyle plotStyle)
    {
        // Create new nodes to be injected
        SyntaxNode clusteredCagrAuxiliaryNode = new(new ClusteredCagrAuxiliaryAnnotation(owner, Key, FromCategory, ToCategory, FromSeries, ToSeries, plotAnnotation.ChartDirection));
        package = package.InjectNode(clusteredCagrAuxiliaryNode, plotNodeSelector, InjectionMode.Append);

        package = PlotDefinitionResources.InjectAuxiliaryLabelNodes(package, owner, plotStyle, Key, IsVersion(0));
        return package;
    }

    public IInvertibleAuxiliary Invert()
    {
        // Swaps both the categories and the series while keeping Key and Version, so inverting
        // twice gives a record equal to the original.
        return new ClusteredCagrModifierAuxiliary(Key, ToCategory, FromCategory, ToSeries, FromSeries, Version);
    }

    public bool IsDataEqual(IModifierAuxiliary other)
    {
        // Record equality compares all six positional values, Version included, and is false for
        // null or any other auxiliary type.
        return Equals(other);
    }

    public IModifierAuxiliary WithKey(ModifierAuxiliaryKey key)
    {
        // The with-expression copies every other value unchanged.
        return this with { Key = key };
    }

    public sealed class Serializer : CompositeSerializer<ClusteredCagrModifierAuxiliary>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<ModifierAuxiliaryKey>(0, nameof(Key));
            RegisterMember<Tables.StructureDimensionKey>(1, nameof(FromCategory));
            RegisterMember<Tables.StructureDimensionKey>(2, nameof(ToCategory));
            RegisterMember<SeriesKey>(3, nameof(FromSeries));
            RegisterMember<SeriesKey>(4, nameof(ToSeries));
            RegisterMember<int>(5, nameof(Version));
        }
    }
}
