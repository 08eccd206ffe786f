/*
 * Describes a value-jump auxiliary for a clustered chart: an immutable link from one category and
 * series to another, identified by Key and stamped with a Version. Apply appends a
 * ClusteredValueJumpAuxiliaryAnnotation node under the matched plot nodes and then adds the shared
 * auxiliary label nodes. Invert and every With method build a new instance rather than changing
 * this one. The nested serializer reads and writes the six values by fixed index.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure.Transformers;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using System;
using System.Collections.Frozen;
using System.Linq;
using StructureDimensionKey = Dratanor.Oak.Core.Tables.StructureDimensionKey;

namespace Dratanor.Oak.Core.Modification.Modifiers;

public sealed class ClusteredValueJumpModifierAuxiliary(ModifierAuxiliaryKey key, StructureDimensionKey fromCategory, StructureDimensionKey toCategory, SeriesKey fromSeries, SeriesKey toSeries, int version) : IClusteredModifierAuxiliary, IInvertibleAuxiliary, IEquatable<ClusteredValueJumpModifierAuxiliary>
{
    /// <summary>
    /// Create stamps this value, so IsVersion(0) is false and Apply passes false to
    /// InjectAuxiliaryLabelNodes. An instance holding Version 0 passes true instead.
    /// </summary>
    public const int CurrentVersion = 1;

    public static ClusteredValueJumpModifierAuxiliary Create(ModifierAuxiliaryKey key, StructureDimensionKey fromCategory, StructureDimensionKey toCategory, SeriesKey fromSeries, SeriesKey toSeries)
    {
        return new ClusteredValueJumpModifierAuxiliary(key, fromCategory, toCategory, fromSeries, toSeries, CurrentVersion);
    }

    public AuxiliaryType AuxiliaryType => AuxiliaryType.ClusteredValueJump;

    public string? Description => "Value jump";

    public StructureDimensionKey FromCategory { get; } = fromCategory;
    public SeriesKey FromSeries { get; } = fromSeries;
    public ModifierAuxiliaryKey Key { get; } = key;
    public StructureDimensionKey ToCategory { get; } = toCategory;
    public SeriesKey ToSeries { get; } = toSeries;
    public int Version { get; } = version;

    bool IsVersion(int version) => Version == version;

    public ISyntaxPackage Apply(ISyntaxPackage package, PlotDefinitionProducer producer, IPlotSyntaxAnnotation plotAnnotation, ISyntaxNodeSelector plotNodeSelector, StaticPlotStyle plotStyle)
    {
        // The annotation also carries the plot's chart direction, which is read from
        // plotAnnotation at apply time rather than stored here.
        SyntaxNode clusteredValueJumpAuxiliaryNode = new(new ClusteredValueJumpAuxiliaryAnnotation(producer, Key, FromCategory, ToCategory, FromSeries, ToSeries, plotAnnotation.ChartDirection));
        package = package.InjectNode(clusteredValueJumpAuxiliaryNode, plotNodeSelector, InjectionMode.Append);

        package = PlotDefinitionResources.InjectAuxiliaryLabelNodes(package, producer, plotStyle, Key, IsVersion(0));
        return package;
    }

    /// <summary>
    /// Compares all six values, Version included. Null is unequal, and the same reference is equal
    /// without comparing any fields.
    /// </summary>
    public bool Equals(ClusteredValueJumpModifierAuxiliary? other)
    {
        if (ReferenceEquals(this, other))
            return true;

        return other is not null &&
            Key == other.Key
            && FromCategory == other.FromCategory
            && ToCategory == other.ToCategory
            && FromSeries == other.FromSeries
            && ToSeries == other.ToSeries
            && Version == other.Version;
    }

    public override bool Equals(object? obj)
    {
        if (obj is not ClusteredValueJumpModifierAuxiliary other)
            return false;
        return Equals(other);
    }

    public override int GetHashCode()
    {
        // Version is left out of the hash. Equal instances still hash the same, because Equals
        // checks Version as well, but instances that differ only in Version collide.
        return HashCode.Combine(Key, FromCategory, ToCategory, FromSeries, ToSeries);
    }

    public IInvertibleAuxiliary Invert()
    {
        // Swaps categories and series together so the jump runs the other way. Key and Version
        // carry over, so inverting twice yields an equal instance.
        return new ClusteredValueJumpModifierAuxiliary(Key, ToCategory, FromCategory, ToSeries, FromSeries, Version);
    }

    public bool IsDataEqual(IModifierAuxiliary other)
    {
        if (ReferenceEquals(this, other))
            return true;

        // Null or any other auxiliary type is not data-equal; a matching type defers to the typed
        // Equals.
        if (other is not ClusteredValueJumpModifierAuxiliary clusteredValueJumpModifierAuxiliary)
            return false;

        return Equals(clusteredValueJumpModifierAuxiliary);
    }

    /// <summary>
    /// Each of these With methods keeps Key and Version and replaces one endpoint value. Unlike
    /// WithKey, they return the concrete type, so calls can be chained without a cast.
    /// </summary>
    public ClusteredValueJumpModifierAuxiliary WithFromCategory(StructureDimensionKey fromCategory)
    {
        return new ClusteredValueJumpModifierAuxiliary(Key, fromCategory, ToCategory, FromSeries, ToSeries, Version);
    }

    public ClusteredValueJumpModifierAuxiliary WithFromSeries(SeriesKey fromSeries)
    {
        return new ClusteredValueJumpModifierAuxiliary(Key, FromCategory, ToCategory, fromSeries, ToSeries, Version);
    }

    public IModifierAuxiliary WithKey(ModifierAuxiliaryKey key)
    {
        return new ClusteredValueJumpModifierAuxiliary(key, FromCategory, ToCategory, FromSeries, ToSeries, Version);
    }

    public ClusteredValueJumpModifierAuxiliary WithToCategory(StructureDimensionKey toCategory)
    {
        return new ClusteredValueJumpModifierAuxiliary(Key, FromCategory, toCategory, FromSeries, ToSeries, Version);
    }

    public ClusteredValueJumpModifierAuxiliary WithToSeries(SeriesKey toSeries)
    {
        return new ClusteredValueJumpModifierAuxiliary(Key, FromCategory, ToCategory, FromSeries, toSeries, Version);
    }

    public sealed class Serializer : CompositeSerializer<ClusteredValueJumpModifierAuxiliary>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<ModifierAuxiliaryKey>(0, nameof(Key));
            RegisterMember<StructureDimensionKey>(1, nameof(FromCategory));
            RegisterMember<StructureDimensionKey>(2, nameof(ToCategory));
            RegisterMember<SeriesKey>(3, nameof(FromSeries));
            RegisterMember<SeriesKey>(4, nameof(ToSeries));
            RegisterMember<int>(5, nameof(Version));
        }

        /// <summary>
        /// For data that lacks member 5, migration supplies 0. Such an instance then holds Version
        /// 0, and Apply passes true for IsVersion(0) when it injects the label nodes.
        /// </summary>
        protected override void Migrate(IMigrationMessage message)
        {
            message.SetMigrationDefaultValue(5, default(int));
        }
    }
}
