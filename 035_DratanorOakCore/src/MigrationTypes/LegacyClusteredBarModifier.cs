/*
 * Reads the serialized form of an older clustered bar chart modifier and turns it into a
 * ClusteredBarPlotDefinition plus CategoryAxisSettings. Slots 1 to 12 hold legacy values that are
 * registered for migration, and slots 5 and 9 are registered as obsolete. Slots 13 and 14 are the
 * real members. Migrate first makes sure slot 13 holds a plot definition, building one from the
 * legacy slots if none was stored. It then derives slot 14 from that definition and the slot-2
 * axis kind, so the order of these two steps matters. All explicitly implemented modifier members
 * throw NotSupportedException except PlotDefinition.
 */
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
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.MigrationTypes;

/// <summary>
/// This class is kept to support migrations
/// </summary>
[Obsolete("This class is kept to support migrations")]
[SkipResourceRequirement("Legacy type used for migration")]
public class LegacyClusteredBarModifier : IChartModifierMigrationType
{
    FilterDomain IModifier.AvailableDomains => throw new NotSupportedException();
    AbstractIcons IModifier.Icon => throw new NotSupportedException();

    bool IDataEquatable<IModifier>.IsDataEqual(IModifier? other) => throw new NotSupportedException();
    IModifier IModifier.WithModifierCore(ModifierCore modifierCore) => throw new NotSupportedException();

    /// <summary>
    /// Only the migrated plot definition is exposed through this interface; the other explicit
    /// members above and below throw.
    /// </summary>
    IPlotDefinition IPlotDefinitionProvider.PlotDefinition => this.PlotDefinition;
    IModifier IPlotDefinitionProvider.WithPlotDefinition(IPlotDefinition plotDefinition) => throw new NotSupportedException();

    public CategoryAxisSettings CategoryAxisSettings { get; }
    public ModifierCore ModifierCore { get; }
    public ClusteredBarPlotDefinition PlotDefinition { get; }

    public class Serializer
            : CompositeSerializer<LegacyClusteredBarModifier>
    {
        protected override void Configure()
        {
            this.SkipConstructor = true;
            ///////////////MODIFIER/////////////
            this.RegisterMember<ModifierCore>(0, "ModifierCore");

            // Migrate reads these slots with the same numbers through GetMemberValue, so each
            // registration index must stay in step with its read.
            this.RegisterMigration<ClusteredBarLabelSettingsContainer>(1);

            ///////////////VALUE AXIS/////////////
            this.RegisterMigration<CategoryAxisKind>(2);
            this.RegisterMigration<ValueAxisSettings>(3);

            ///////////////SERIES STRUCTURE/////////////
            this.RegisterMigration<SeriesStructure>(4);

            ///////////////CLUSTER/////////////
            this.RegisterObsolete(5);

            this.RegisterMigration<ILegacyChartColorKey>(6);
            this.RegisterMigration<ModableValue<double, SizeSettingMode>>(7);
            this.RegisterMigration<Thickness>(8);

            ///////////////ELEMENT STYLES/////////////
            this.RegisterObsolete(9);

            this.RegisterMigration<ModableValue<double, SizeSettingMode>>(10);
            this.RegisterMigration<Color>(11);
            this.RegisterMigration<BorderThicknessMode>(12);

            this.RegisterMember<ClusteredBarPlotDefinition>(13, "PlotDefinition");
            this.RegisterMember<CategoryAxisSettings>(14, "CategoryAxisSettings");
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // Runs when no plot definition was stored; one is then assembled from the legacy slots
            // 0 to 12.
            if (!message.IsExplicitlySet(13))
            {
                ValueAxisSettings valueAxisSettings = message.GetMemberValue<ValueAxisSettings>(3);

                // A value axis on the right is moved to the left; any other position is kept.
                if (valueAxisSettings.Position == Position.Right)
                    valueAxisSettings = valueAxisSettings.WithPosition(Position.Left);

                ClusteredBarLabelSettingsContainer extLabelSettings = message.GetMemberValue<ClusteredBarLabelSettingsContainer>(1);
                SeriesStructure categories = message.GetMemberValue<SeriesStructure>(4);
                // The legacy color key comes from slot 6, and slot 11 is the bar border color.
                ILegacyChartColorKey legacyColorKey = message.GetMemberValue<ILegacyChartColorKey>(6);
                ModableValue<double, SizeSettingMode> containerSpacing = message.GetMemberValue<ModableValue<double, SizeSettingMode>>(7);
                Thickness containerBorderThickness = message.GetMemberValue<Thickness>(8);
                ModableValue<double, SizeSettingMode> barBorderThickness = message.GetMemberValue<ModableValue<double, SizeSettingMode>>(10);
                Color legacyBarBorderColor = message.GetMemberValue<Color>(11);
                BorderThicknessMode legacyBarBorderThicknessMode = message.GetMemberValue<BorderThicknessMode>(12);

                // The new plot definition key reuses the Id of the modifier key.
                ModifierKey key = message.GetMemberValue<ModifierCore>(0).Key;

                // Both legacy color values are converted to pointer types, and the color key
                // becomes a multi-color scheme pointer.
                IColorPointer color = ColorPointerMigrator.Migrate(legacyBarBorderColor);
                IColorSchemePointer colorKey = ColorSchemePointerMigrator.MigrateToMultiColor(legacyColorKey);

                // Two empty collections are passed. The container border thickness is wrapped as a
                // manual value, and the category axis settings are fixed to centered distribution,
                // origin placement and false.
                ClusteredBarPlotDefinition plotDefinition = new ClusteredBarPlotDefinition(
                    new PlotDefinitionKey(key.Id),
                    colorKey,
                    color,
                    legacyBarBorderThicknessMode.GetMigratedNumeric(),
                    extLabelSettings,
                    ImmutableArray.Create(valueAxisSettings),
                    categories,
                    [],
                    [],
                    containerSpacing,
                    ModableValue<Thickness>.Manual(containerBorderThickness),
                    barBorderThickness,
                    CategoryAxisSettings.Create(PointDistribution.Center, PointDistribution.Center, AxisPlacement.Origo, false));

                // Writing the result back to slot 13 lets the code below read it the same way as a
                // stored definition.
                message.OverwriteValue(13, plotDefinition);
            }

            IPlotDefinition pd = message.GetMemberValue<IPlotDefinition>(13);
            // lastCatalyQuantumIndex points at slot 2, which holds the legacy CategoryAxisKind.
            uint lastCatalyQuantumIndex = 2;
            uint categoryAxisSettingsIndex = 14;

            // Runs only when slot 14 was not stored; a stored value is kept as it is.
            if (!message.IsExplicitlySet(categoryAxisSettingsIndex))
            {
                CategoryAxisKind kind = message.GetMemberValue<CategoryAxisKind>(lastCatalyQuantumIndex);
                // The cast expects the slot-13 definition, whether stored or built above, to
                // implement IPlotDefinitionWithCategoryAxis; if it does not, an
                // InvalidCastException is thrown.
                CategoryAxisSettings real = CategoryAxisSettings.Create((IPlotDefinitionWithCategoryAxis)pd, false);

                // The axis is shown only when the legacy kind is Simple; any other kind hides it.
                if (kind == CategoryAxisKind.Simple)
                    real = real.WithShowAxis(true);
                else
                    real = real.WithShowAxis(false);

                // The derived settings are written to slot 14, so the CategoryAxisSettings member
                // is set after migration.
                message.OverwriteValue(categoryAxisSettingsIndex, real);
            }
        }
    }

}
