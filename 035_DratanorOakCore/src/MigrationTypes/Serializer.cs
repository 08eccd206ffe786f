/*
 * Serializes the legacy vertical stacked-column modifier and migrates old stored data into a
 * StackedColumnPlotDefinition plus CategoryAxisSettings. It follows the same two steps as the bar
 * serializer, first the plot definition and then the category axis, but with column-specific slot
 * numbers. From slot 7 onward each slot is one higher than in the bar serializer, because slot 7
 * holds the legacy auxiliaries. The column definition keeps those auxiliaries, while the bar
 * definition gets none. Value axes at the top or bottom move to the left instead of down, and
 * label placement uses the column migrator.
 */
using System.Collections.Immutable;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.MigrationTypes
{
    public partial class LegacyStackedColumnModifier
    {
        public class Serializer : CompositeSerializer<LegacyStackedColumnModifier>
        {
            /// <summary>
            /// Hidden axes get a manual major value of 0. Shown axes are returned as they are.
            /// Either way the result is wrapped in a one-element array.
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
                // These numbers are the stored identity of each member and must match the indices
                // read in Migrate. Slots 5 and 10 are registered as obsolete and are skipped.
                RegisterMember<ModifierCore>(0, nameof(ModifierCore));
                RegisterMigration<ILabelPlacementV1>(1u);
                RegisterMigration<CategoryAxisKind>(2u);
                RegisterMigration<ValueAxisSettings>(3u);
                RegisterMigration<SeriesStructure>(4u);
                RegisterObsolete(5u);
                RegisterMigration<ILegacyChartColorKey>(6u);
                // Slot 7 holds the legacy auxiliary list, which is passed unchanged into the
                // migrated plot definition.
                RegisterMigration<ImmutableArray<IModifierAuxiliary>>(7u);
                RegisterMigration<ModableValue<double, SizeSettingMode>>(8u);
                RegisterMigration<Thickness>(9u);
                RegisterObsolete(10u);
                RegisterMigration<StackedColumnLabelSettingsContainer>(11u);
                RegisterMigration<Color>(12u);
                RegisterMigration<BorderThicknessMode>(13u);
                RegisterMember<StackedColumnPlotDefinition>(14u, nameof(PlotDefinition));
                RegisterMember<CategoryAxisSettings>(15u, nameof(CategoryAxisSettings));
            }

            protected override void Migrate(IMigrationMessage message)
            {
                // Registered before any read so that data lacking slots 12 and 13 migrates with a
                // black border and the default thickness mode.
                message.SetMigrationDefaultValue(12u, s_defaultBorderColor);
                message.SetMigrationDefaultValue(13u, default(BorderThicknessMode));
                // Skipped when the plot definition was stored explicitly, so definitions already
                // present are not rebuilt from the legacy slots.
                if (!message.IsExplicitlySet(14u))
                {
                    var oldValueAxisSettings = message.GetMemberValue<ValueAxisSettings>(3);

                    // due to previously ignored categoryAxisSettings, up has been handled like down except drawing the value for totals
                    // simulate behaviour by moving the axis to the left
                    if (oldValueAxisSettings.Position == Position.Up || oldValueAxisSettings.Position == Position.Down)
                    {
                        oldValueAxisSettings = oldValueAxisSettings.WithPosition(Position.Left);
                    }

                    var oldSeriesStructure = message.GetMemberValue<SeriesStructure>(4);

                    var oldColorBy = message.GetMemberValue<ILegacyChartColorKey>(6);

                    var oldAuxiliaryImmutableArray = message.GetMemberValue<ImmutableArray<IModifierAuxiliary>>(7);

                    var oldBarWidth = message.GetMemberValue<ModableValue<double, SizeSettingMode>>(8);

                    var oldBorderThickness = message.GetMemberValue<Thickness>(9);

                    var oldBorderColor = message.GetMemberValue<Color>(12);

                    var oldBorderThicknessMode = message.GetMemberValue<BorderThicknessMode>(13);

                    StackedColumnLabelSettingsContainer labelSettings;

                    // no container exists, migrate placement separately
                    if (message.IsExplicitlySet(1u) && !message.IsExplicitlySet(11u))
                    {
                        var placementV1 = message.GetMemberValue<ILabelPlacementV1>(1u);
                        labelSettings = LabelPlacementMigrator.MigrateColumnLabelPlacement(placementV1);
                    }
                    else // container has always existed
                    {
                        labelSettings = message.GetMemberValue<StackedColumnLabelSettingsContainer>(11u);
                    }

                    // The legacy border color becomes the basic color pointer, and the plot key
                    // below takes the Id of the modifier core key.
                    IColorPointer? basicColorBy = ColorPointerMigrator.Migrate(oldBorderColor);
                    var key = message.GetMemberValue<ModifierCore>(0u).Key;
                    var migratedValueAxis = MigrateValueAxis(oldValueAxisSettings);

                    var itemColor = ColorSchemePointerMigrator.MigrateToMultiColor(oldColorBy);

                    // Auxiliary shapes start empty and the border thickness is fixed manually. The
                    // inner category axis settings are centered at the origin with the last flag
                    // false.
                    var newPlotDefinition = new StackedColumnPlotDefinition(
                        new PlotDefinitionKey(key.Id),
                        itemColor,
                        basicColorBy,
                        oldBorderThicknessMode.GetMigratedNumeric(),
                        labelSettings,
                        migratedValueAxis,
                        oldSeriesStructure,
                        oldAuxiliaryImmutableArray,
                        ImmutableArray<IAuxiliaryShape>.Empty,
                        oldBarWidth,
                        ModableValue<Thickness>.Manual(oldBorderThickness),
                        CategoryAxisSettings.Create(PointDistribution.Center, PointDistribution.Center, AxisPlacement.Origo, false));

                    // Written back to slot 14 so the read that follows sees the migrated
                    // definition.
                    message.OverwriteValue(14, newPlotDefinition);
                }

                // Reads slot 14, whether it was stored or was just built above.
                var plotDefinition = message.GetMemberValue<IPlotDefinition>(14);
                var legacyCategoryAxis = 2u;
                var categoryAxisSettingIndex = 15u;

                if (!message.IsExplicitlySet(categoryAxisSettingIndex))
                {
                    // CategoryAxisSettings does not exist. Migrate from the legacy category axis kind and the plot definition.
                    var oldCategoryAxisKind = message.GetMemberValue<CategoryAxisKind>(legacyCategoryAxis);

                    // The cast throws InvalidCastException unless the slot 14 value implements
                    // IPlotDefinitionWithCategoryAxis.
                    var migratedCategoryAxisSettings = CategoryAxisSettings.Create((IPlotDefinitionWithCategoryAxis)plotDefinition, false);
                    // The legacy kind Simple shows the axis, and every other kind hides it.
                    if (oldCategoryAxisKind == CategoryAxisKind.Simple)
                    {
                        migratedCategoryAxisSettings = migratedCategoryAxisSettings.WithShowAxis(true);
                    }
                    else
                    {
                        migratedCategoryAxisSettings = migratedCategoryAxisSettings.WithShowAxis(false);
                    }

                    // Saved to slot 15, which backs the CategoryAxisSettings property.
                    message.OverwriteValue(categoryAxisSettingIndex, migratedCategoryAxisSettings);
                }
            }
        }
    }
}
