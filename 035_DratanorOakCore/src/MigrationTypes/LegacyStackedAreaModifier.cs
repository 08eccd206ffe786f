/*
 * Reads stored stacked area modifiers and rebuilds their plot definition and category axis
 * settings from older, flatter data. Configure lays out thirteen slots: ModifierCore at 0,
 * PlotDefinition at 11 and CategoryAxisSettings at 12 map to properties, slots 1 and 7 are
 * obsolete, and the rest are migration-only values. When slot 11 is missing, Migrate first builds
 * a StackedAreaPlotDefinition from slot 0 and slots 3 to 10. When slot 12 is missing, it then
 * derives the category axis settings from slot 2 and slot 11. The second step reads the definition
 * the first may have just written, so the two blocks must stay in this order.
 */
using System;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Data;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Storage;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Elements.Primitives;
using Grunt.Chromatics;
using Dratanor.Library.Geometry;
using Dratanor.Library.Meta;
using Dratanor.Serialization.Composites;
using Dratanor.Foundation;
using System.Collections.Immutable;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Data.Infrastructure;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.MigrationTypes;

/// <summary>
/// Represents a modifier specific for the plot type Stacked Area.
/// </summary>
[Obsolete("This class is kept to support migrations")]
[SkipResourceRequirement("Legacy type used for migration")]
public class LegacyStackedAreaModifier : IChartModifierMigrationType
{
    /// <summary>
    /// Each of these explicit members throws NotSupportedException on any call, leaving the three
    /// get-only properties as the only usable surface.
    /// </summary>
    FilterDomain IModifier.AvailableDomains => throw new NotSupportedException();
    AbstractIcons IModifier.Icon => throw new NotSupportedException();

    bool IDataEquatable<IModifier>.IsDataEqual(IModifier? other) => throw new NotSupportedException();
    IModifier IModifier.WithModifierCore(ModifierCore modifierCore) => throw new NotSupportedException();
    IModifier IPlotDefinitionProvider.WithPlotDefinition(IPlotDefinition plotDefinition) => throw new NotSupportedException();

    /// <inheritdoc/>
    IPlotDefinition IPlotDefinitionProvider.PlotDefinition => PlotDefinition;

    /// <summary>
    /// Gets the category axis settings.
    /// </summary>
    public CategoryAxisSettings CategoryAxisSettings { get; }

    /// <summary>
    /// Gets the modifier core.
    /// </summary>
    public ModifierCore ModifierCore { get; }

    /// <summary>
    /// Gets the plot definition.
    /// </summary>
    public StackedAreaPlotDefinition PlotDefinition { get; }

    /// <summary>
    /// Custom serializer for <see cref="LegacyStackedAreaModifier"/>.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<LegacyStackedAreaModifier>
    {
        /// <inheritdoc/>
        protected override void Configure()
        {
            // No constructor takes these values, so construction is skipped. Only slots 0, 11 and
            // 12 name a property.
            SkipConstructor = true;
            const uint ModifierCoreIndex = 0;
            RegisterMember<ModifierCore>(ModifierCoreIndex, nameof(ModifierCore));
            // Slot 1 is obsolete and bound to no member; it only keeps the later slot numbers
            // stable.
            const uint ObsoleteNameIndex = 1;
            RegisterObsolete(ObsoleteNameIndex);
            const uint CategoryAxisKindIndex = 2;
            RegisterMigration<CategoryAxisKind>(CategoryAxisKindIndex);
            // Slots 3 to 10, except the obsolete slot 7, hold older per-plot values that are not
            // properties of this class; Migrate reads them to build the plot definition.
            const uint ValueAxisSettingsIndex = 3;
            RegisterMigration<ValueAxisSettings>(ValueAxisSettingsIndex);
            const int SeriesStructureIndex = 4;
            RegisterMigration<SeriesStructure>(SeriesStructureIndex);
            const uint DefaultAreaColorIndex = 5;
            RegisterMigration<ILegacyChartColorKey>(DefaultAreaColorIndex);
            const uint DefaultOutlineThicknessIndex = 6;
            RegisterMigration<Thickness>(DefaultOutlineThicknessIndex);
            // Slot 7 is obsolete and is never read, so a stored outline color is not carried into
            // the rebuilt definition.
            const uint DefaultOutlineColorIndex = 7;
            RegisterObsolete(DefaultOutlineColorIndex);
            const uint DefaultOutlineMarkerIndex = 8;
            RegisterMigration<MarkerKind>(DefaultOutlineMarkerIndex);
            const uint DefaultMarkerSizeIndex = 9;
            RegisterMigration<uint>(DefaultMarkerSizeIndex);
            const uint DefaultMarkerColorIndex = 10;
            RegisterMigration<Color>(DefaultMarkerColorIndex);
            const uint PlotDefinitionIndex = 11;
            RegisterMember<StackedAreaPlotDefinition>(PlotDefinitionIndex, nameof(PlotDefinition));
            // Slot 12 may be missing in older data; the second block of Migrate fills it.
            const uint CategoryAxisSettingsIndex = 12;
            RegisterMember<CategoryAxisSettings>(CategoryAxisSettingsIndex, nameof(CategoryAxisSettings));
        }

        /// <inheritdoc/>
        protected override void Migrate(IMigrationMessage message)
        {
            // These must match Configure. The literal 0 used below for ModifierCore is slot 0 as
            // well.
            const uint ValueAxisSettingsIndex = 3;
            const uint SeriesStructureIndex = 4;
            const uint DefaultAreaColorIndex = 5;
            const uint DefaultOutlineThicknessIndex = 6;
            const uint DefaultOutlineMarkerIndex = 8;
            const uint DefaultMarkerSizeIndex = 9;
            const uint DefaultMarkerColorIndex = 10;
            const uint PlotDefinitionIndex = 11;

            // Only data lacking slot 11 gets a rebuilt definition; a definition that was stored is
            // kept as read.
            if (!message.IsExplicitlySet(PlotDefinitionIndex))
            {
                var seriesStructure = message.GetMemberValue<SeriesStructure>(SeriesStructureIndex);
                var defaultAreaColor = message.GetMemberValue<ILegacyChartColorKey>(DefaultAreaColorIndex);
                var defaultOutlineThickness = message.GetMemberValue<Thickness>(DefaultOutlineThicknessIndex);
                var defaultOutlineMarker = message.GetMemberValue<MarkerKind>(DefaultOutlineMarkerIndex);
                var defaultMarkerSize = message.GetMemberValue<uint>(DefaultMarkerSizeIndex);
                var defaultMarkerColor = message.GetMemberValue<Color>(DefaultMarkerColorIndex);

                // A Column series direction puts the value axis on the Right; any other direction
                // puts it on the Bottom.
                Position valueAxisPosition = seriesStructure.Direction == DimensionDirection.Column
                    ? Position.Right : Position.Bottom;

                // The position is set before MigrateValueAxis runs, so the one-element array it
                // returns already carries that position.
                var valueAxisSettings = MigrateValueAxis(
                    message.GetMemberValue<ValueAxisSettings>(ValueAxisSettingsIndex)
                        .WithPosition(valueAxisPosition));

                var colorPointer = ColorPointerMigrator.Migrate(defaultMarkerColor);
                // The new definition's key reuses the Id of the modifier key from slot 0, so the
                // definition and its modifier share one Id.
                var modifierKey = message.GetMemberValue<ModifierCore>(0).Key;
                // This uses the same test as the axis position: Column gives
                // ChartDirection.Vertical with the value axis on the Right, and any other
                // direction gives Horizontal with it on the Bottom.
                var direction = seriesStructure.Direction == DimensionDirection.Column
                    ? ChartDirection.Vertical
                    : ChartDirection.Horizontal;

                // The legacy area color key is converted into a multi-color scheme pointer for the
                // definition.
                var multiColor = ColorSchemePointerMigrator.MigrateToMultiColor(defaultAreaColor);

                // The rebuilt definition starts with no auxiliaries or auxiliary shapes, a manual
                // outline thickness, an empty static style and its own fixed category axis
                // settings; slot 12 is handled separately below.
                var plotDefinition = new StackedAreaPlotDefinition(new PlotDefinitionKey(modifierKey.Id), multiColor,
                    valueAxisSettings, seriesStructure,
                    ImmutableArray<IModifierAuxiliary>.Empty, ImmutableArray<IAuxiliaryShape>.Empty,
                    defaultOutlineMarker, defaultMarkerSize, colorPointer,
                    ModableValue<Thickness>.Manual(defaultOutlineThickness), direction,
                    CategoryAxisSettings.Create(PointDistribution.Extended,
                        PointDistribution.Center | PointDistribution.Extended, AxisPlacement.Origo, false),
                    StaticPlotStyle.Empty);

                // Overwriting slot 11 here is what lets the category axis step below read the new
                // definition.
                message.OverwriteValue(PlotDefinitionIndex, plotDefinition);
            }

            const uint CategoryAxisKindIndex = 2;
            const uint CategoryAxisSettingsIndex = 12;

            // An explicitly stored slot 12 is kept; only data without it is rebuilt.
            if (!message.IsExplicitlySet(CategoryAxisSettingsIndex))
            {
                CategoryAxisKind categoryAxisKind = message.GetMemberValue<CategoryAxisKind>(CategoryAxisKindIndex);

                // By this point slot 11 holds either the stored or the rebuilt definition. The
                // cast throws InvalidCastException if that definition does not implement
                // IPlotDefinitionWithCategoryAxis.
                CategoryAxisSettings categoryAxisSettings = CategoryAxisSettings.Create(
                    (IPlotDefinitionWithCategoryAxis)message.GetMemberValue<IPlotDefinition>(PlotDefinitionIndex), false);

                // A stored Simple kind gives ShowAxis true; every other kind gives false.
                if (categoryAxisKind == CategoryAxisKind.Simple)
                    categoryAxisSettings = categoryAxisSettings.WithShowAxis(true);
                else
                    categoryAxisSettings = categoryAxisSettings.WithShowAxis(false);

                // Overwriting slot 12 makes the derived settings the value that is read for
                // CategoryAxisSettings.
                message.OverwriteValue(CategoryAxisSettingsIndex, categoryAxisSettings);
            }
        }

        /// <summary>
        /// Wraps a single value axis in the array form the plot definition takes, and adjusts a
        /// hidden axis first.
        /// </summary>
        private static ImmutableArray<ValueAxisSettings> MigrateValueAxis(
            ValueAxisSettings valueAxisSettings)
        {
            // Example: an axis with ShowAxis false comes back with MajorValue set manually to 0; a
            // shown axis passes through unchanged.
            if (!valueAxisSettings.ShowAxis)
            {
                valueAxisSettings = valueAxisSettings
                    .WithMajorValue(ModableValue.Create<double>(0, SettingMode.Manual));
            }

            // The collection expression builds an ImmutableArray with exactly one element.
            return [valueAxisSettings];
        }
    }
}
