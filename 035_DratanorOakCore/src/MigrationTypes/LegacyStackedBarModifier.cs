/*
 * Defines how a legacy serialized horizontal stacked-bar modifier is read and turned into a
 * modifier core, a StackedBarPlotDefinition and CategoryAxisSettings. The nested Serializer lists
 * numbered member slots in Configure, and Migrate reads the legacy slots by those same numbers.
 * When the plot definition slot is absent, Migrate builds one from the legacy value axis, series
 * structure, color key, bar width, border and label slots and writes it back. After that, when the
 * category axis slot is absent, it derives those settings from the plot definition and the legacy
 * category axis kind. The plot definition step has to run first because the category axis step
 * reads its result.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.MigrationTypes
{
    /// <summary>
    /// A horizontal bar chart modifier with values stacked, with each segment representing a
    /// value with a particular color.
    /// </summary>
    /// <remarks>
    /// This class is kept to support legacy serialized data. Legacy migrator is responsible for modifier creation.
    /// </remarks>
    [Obsolete("This class is kept to support migrations")]
    [Dratanor.Oak.Core.Resources.SkipResourceRequirement("Legacy type used for migration")]
    public class LegacyStackedBarModifier : IChartModifierMigrationType, IPlotDefinitionProvider
    {
        /// <summary>
        /// Fallback border color set for legacy slot 11, so stored data without that slot migrates
        /// with black borders.
        /// </summary>
        private static readonly Color s_defaultBorderColor = Colors.Black;

        /// <summary>
        /// Filled from slot 14. When the stored data lacks it, migration derives it from the plot
        /// definition and the legacy category axis kind.
        /// </summary>
        public CategoryAxisSettings CategoryAxisSettings { get; }

        public ModifierCore ModifierCore { get; }

        /// <summary>
        /// Filled from slot 13, either as stored or as built by Serializer.Migrate from the legacy
        /// slots.
        /// </summary>
        public StackedBarPlotDefinition PlotDefinition { get; }

        /// <summary>
        /// Exposes the typed bar definition through the general interface, returning the same
        /// property value.
        /// </summary>
        IPlotDefinition IPlotDefinitionProvider.PlotDefinition => PlotDefinition;

        IModifier IPlotDefinitionProvider.WithPlotDefinition(IPlotDefinition plotDefinition)
        {
            throw new NotImplementedException();
        }

        IModifier IModifier.WithModifierCore(ModifierCore modifierCore)
        {
            throw new NotImplementedException();
        }

        FilterDomain IModifier.AvailableDomains => throw new NotImplementedException();

        AbstractIcons IModifier.Icon => throw new NotImplementedException();

        bool IDataEquatable<IModifier>.IsDataEqual(IModifier? other)
        {
            throw new NotImplementedException();
        }

        public class Serializer : CompositeSerializer<LegacyStackedBarModifier>
        {
            /// <summary>
            /// Only a hidden axis is altered: its major value is fixed manually at 0. A shown axis
            /// passes through unchanged. The result is a one-element array because the plot
            /// definition takes a list of value axes.
            /// </summary>
            private static ImmutableArray<ValueAxisSettings> MigrateValueAxis(ValueAxisSettings valueAxisSettings)
            {
                if (!valueAxisSettings.ShowAxis)
                {
                    valueAxisSettings = valueAxisSettings.WithMajorValue(ModableValue.Create<double>(0, SettingMode.Manual));
                }

                return ImmutableArray.Create(valueAxisSettings);
            }

            protected override void Configure()
            {
                SkipConstructor = true;
                // Slot numbers are the serialized identity of each member and are the same indices
                // Migrate reads, so renumbering or reusing one would misread stored data. Slots 5
                // and 9 are registered as obsolete and are never read.
                RegisterMember<ModifierCore>(0, nameof(ModifierCore));
                RegisterMigration<ILabelPlacementV1>(1u);
                RegisterMigration<CategoryAxisKind>(2u);
                RegisterMigration<ValueAxisSettings>(3u);
                RegisterMigration<SeriesStructure>(4u);
                RegisterObsolete(5u);
                RegisterMigration<ILegacyChartColorKey>(6u);
                RegisterMigration<ModableValue<double, SizeSettingMode>>(7u);
                RegisterMigration<Thickness>(8u);
                RegisterObsolete(9u);
                RegisterMigration<StackedBarLabelSettingsContainer>(10u);
                RegisterMigration<Color>(11u);
                RegisterMigration<BorderThicknessMode>(12u);
                RegisterMember<StackedBarPlotDefinition>(13u, nameof(PlotDefinition));
                RegisterMember<CategoryAxisSettings>(14u, nameof(CategoryAxisSettings));
            }

            protected override void Migrate(IMigrationMessage message)
            {
                // Defaults are set before any read so the border color and thickness mode reads
                // below have values for data that never stored slots 11 and 12.
                message.SetMigrationDefaultValue(11u, s_defaultBorderColor);
                message.SetMigrationDefaultValue(12u, default(BorderThicknessMode));
                // An explicitly stored plot definition wins, and the legacy slots are consulted
                // only when it is missing.
                if (!message.IsExplicitlySet(13u))
                {
                    var oldValueAxisSettings = message.GetMemberValue<ValueAxisSettings>(3);

                    // a value axis placed at the side is moved down
                    if (oldValueAxisSettings.Position == Position.Right || oldValueAxisSettings.Position == Position.Left)
                    {
                        oldValueAxisSettings = oldValueAxisSettings.WithPosition(Position.Down);
                    }

                    var oldSeriesStructure = message.GetMemberValue<SeriesStructure>(4);

                    var oldColorBy = message.GetMemberValue<ILegacyChartColorKey>(6);

                    var oldBarWidth = message.GetMemberValue<ModableValue<double, SizeSettingMode>>(7);

                    var oldBorderThickness = message.GetMemberValue<Thickness>(8);

                    var oldBorderColor = message.GetMemberValue<Color>(11);

                    var oldBorderThicknessMode = message.GetMemberValue<BorderThicknessMode>(12);

                    StackedBarLabelSettingsContainer labelSettings;

                    // no container exists, migrate placement separately
                    if (message.IsExplicitlySet(1u) && !message.IsExplicitlySet(10u))
                    {
                        var placementV1 = message.GetMemberValue<ILabelPlacementV1>(1u);
                        labelSettings = LabelPlacementMigrator.MigrateBarLabelPlacement(placementV1);
                    }
                    else // container has always existed
                    {
                        labelSettings = message.GetMemberValue<StackedBarLabelSettingsContainer>(10u);
                    }

                    // The legacy border color becomes the basic color pointer, and the legacy
                    // color key becomes the multi-color item color.
                    IColorPointer? basicColorBy = ColorPointerMigrator.Migrate(oldBorderColor);
                    // The new plot definition reuses the Id of the modifier core key, so both
                    // share one identity.
                    var key = message.GetMemberValue<ModifierCore>(0u).Key;
                    var itemColor = ColorSchemePointerMigrator.MigrateToMultiColor(oldColorBy);

                    // Bars get no auxiliaries and no auxiliary shapes, and the border thickness is
                    // fixed manually. The inner category axis settings start centered at the
                    // origin with the last flag false.
                    var newPlotDefinition = new StackedBarPlotDefinition(
                        new PlotDefinitionKey(key.Id),
                        itemColor,
                        basicColorBy,
                        oldBorderThicknessMode.GetMigratedNumeric(),
                        labelSettings,
                        MigrateValueAxis(oldValueAxisSettings),
                        oldSeriesStructure,
                        ImmutableArray<IModifierAuxiliary>.Empty,
                        ImmutableArray<IAuxiliaryShape>.Empty,
                        oldBarWidth,
                        ModableValue<Thickness>.Manual(oldBorderThickness),
                        CategoryAxisSettings.Create(PointDistribution.Center, PointDistribution.Center, AxisPlacement.Origo, false));

                    // Writing back to slot 13 lets the read below see the new definition.
                    message.OverwriteValue(13, newPlotDefinition);
                }

                // Reads slot 13, whether it was stored or was just migrated above.
                var plotDefinition = message.GetMemberValue<IPlotDefinition>(13);
                var legacyCategoryAxis = 2u;
                var categoryAxisSettingIndex = 14u;

                if (!message.IsExplicitlySet(categoryAxisSettingIndex))
                {
                    // CategoryAxisSettings does not exist. Migrate from the legacy category axis kind and the plot definition.
                    var oldCategoryAxisKind = message.GetMemberValue<CategoryAxisKind>(legacyCategoryAxis);

                    // The cast throws InvalidCastException unless the slot 13 value implements
                    // IPlotDefinitionWithCategoryAxis.
                    var migratedCategoryAxisSettings = CategoryAxisSettings.Create((IPlotDefinitionWithCategoryAxis)plotDefinition, false);
                    // Only the Simple kind shows the category axis, and every other legacy kind
                    // hides it.
                    if (oldCategoryAxisKind == CategoryAxisKind.Simple)
                    {
                        migratedCategoryAxisSettings = migratedCategoryAxisSettings.WithShowAxis(true);
                    }
                    else
                    {
                        migratedCategoryAxisSettings = migratedCategoryAxisSettings.WithShowAxis(false);
                    }

                    // Stored in slot 14, which backs the CategoryAxisSettings property.
                    message.OverwriteValue(categoryAxisSettingIndex, migratedCategoryAxisSettings);
                }
            }
        }
    }
}
