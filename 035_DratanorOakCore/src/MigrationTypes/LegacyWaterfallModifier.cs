/*
 * Reads stored legacy waterfall modifier data and converts it into a waterfall plot definition and
 * category axis settings during deserialization. The nested serializer registers the legacy fields
 * by index. Migrate then fills index 13 (the plot definition) when it is absent, and after that
 * index 14 (the category axis), which is derived from the definition just stored. The resulting
 * object exposes only its modifier core, plot definition and category axis settings; most other
 * modifier members throw NotSupportedException.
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
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.MigrationTypes;

/// <summary>
/// Type used during migration of legacy waterfall modifiers to plot definitions.
/// Do not use this for anything else than migration process
/// </summary>
[Obsolete("This class is kept to support migrations")]
[SkipResourceRequirement("Legacy type used for migration")]
public class LegacyWaterfallModifier : IChartModifierMigrationType, IPlotDefinitionProvider
{
    /// <summary>
    /// These explicitly implemented members throw NotSupportedException, so the type can be
    /// deserialized and queried for its plot definition but not used as a working modifier.
    /// </summary>
    FilterDomain IModifier.AvailableDomains => throw new NotSupportedException();
    AbstractIcons IModifier.Icon => throw new NotSupportedException();

    /// <summary>
    /// Returns the same waterfall definition as the public property, typed as the interface.
    /// </summary>
    IPlotDefinition IPlotDefinitionProvider.PlotDefinition => PlotDefinition;

    public CategoryAxisSettings CategoryAxisSettings { get; }

    public ModifierCore ModifierCore { get; }

    public WaterfallPlotDefinition PlotDefinition { get; }

    /// <summary>
    /// Comparing or copying the modifier is unsupported, matching the throwing members above.
    /// </summary>
    bool IDataEquatable<IModifier>.IsDataEqual(IModifier other) => throw new NotSupportedException();
    IModifier IModifier.WithModifierCore(ModifierCore modifierCore) => throw new NotSupportedException();
    IModifier IPlotDefinitionProvider.WithPlotDefinition(IPlotDefinition plotDefinition) => throw new NotSupportedException();


    public class Serializer : CompositeSerializer<LegacyWaterfallModifier>
    {
        protected override void Configure()
        {
            // Members are assigned by the serializer after construction, so the primary properties
            // need no constructor parameters.
            SkipConstructor = true;

            RegisterMember<ModifierCore>(0, nameof(LegacyWaterfallModifier.ModifierCore));
            // Indices 1 to 12 have no property on the class; the migration indices are read only
            // inside Migrate to build the plot definition and axis, while indices 4 and 8 are
            // never read there.
            RegisterMigration<CategoryAxisKind>(1);
            RegisterMigration<ValueAxisSettings>(2);
            RegisterMigration<SeriesStructure>(3);
            RegisterObsolete(4);
            RegisterMigration<ILegacyChartColorKey>(5);
            RegisterMigration<ModableValue<double, SizeSettingMode>>(6);
            RegisterMigration<Thickness>(7);
            RegisterObsolete(8);
            RegisterMigration<WaterfallLabelSettingsContainer>(9);
            RegisterMigration<Color>(10);
            RegisterMigration<BorderThicknessMode>(11);
            RegisterMigration<ModableValue<ChartFlowDirection>>(12);

            // Index 13 is a stored member and is also the index Migrate overwrites, so a value
            // already present in newer data is kept as is.
            RegisterMember<WaterfallPlotDefinition>(13, nameof(PlotDefinition));

            RegisterMember<CategoryAxisSettings>(14, nameof(CategoryAxisSettings));
        }

        /// <summary>
        /// Runs two independent migrations, each skipped when its target index was explicitly set.
        /// The first must run before the second because the axis step reads index 13 back.
        /// </summary>
        protected override void Migrate(IMigrationMessage message)
        {
            //migrate to plot definition
            if (!message.IsExplicitlySet(13))
            {
                var seriesStructure = message.GetMemberValue<SeriesStructure>(3);
                var legacyChartColorKey = message.GetMemberValue<ILegacyChartColorKey>(5);
                var barWidth = message.GetMemberValue<ModableValue<double, SizeSettingMode>>(6);
                var border = message.GetMemberValue<Thickness>(7);
                var labelSettings = message.GetMemberValue<WaterfallLabelSettingsContainer>(9);
                var contributionColor = message.GetMemberValue<Color>(10);
                var borderThicknessMode = message.GetMemberValue<BorderThicknessMode>(11);
                var flowDirection = message.GetMemberValue<ModableValue<ChartFlowDirection>>(12);

                // Column series put the value axis at the top and make the chart vertical; any
                // other direction gives a right-hand value axis and a horizontal chart.
                var positioning = seriesStructure.Direction == DimensionDirection.Column ? Position.Top : Position.Right;
                var valueAxisSettings = message.GetMemberValue<ValueAxisSettings>(2).WithPosition(positioning);
                // The plot definition key reuses the id of the modifier's own key, tying the two
                // together.
                var modifierKey = message.GetMemberValue<ModifierCore>(0).Key;

                var direction = seriesStructure.Direction == DimensionDirection.Column
                    ? ChartDirection.Vertical
                    : ChartDirection.Horizontal;

                var colorPointer = ColorPointerMigrator.Migrate(contributionColor);
                var colorSchemePointer = ColorSchemePointerMigrator.MigrateToMultiColor(legacyChartColorKey);

                // Auxiliaries, auxiliary shapes and the structure dimension key set start empty;
                // the border is stored as a manual value.
                var plotDefinition = new WaterfallPlotDefinition(new PlotDefinitionKey(modifierKey.Id),
                    colorSchemePointer,
                    colorPointer,
                    borderThicknessMode.GetMigratedNumeric(),
                    flowDirection,
                    ImmutableArray.Create(valueAxisSettings),
                    seriesStructure,
                    ImmutableArray<IModifierAuxiliary>.Empty,
                    ImmutableArray<IAuxiliaryShape>.Empty,
                    barWidth,
                    ModableValue<Thickness>.Manual(border),
                    labelSettings.ToPlotStyle(),
                    direction,
                    CategoryAxisSettings.Create(
                        PointDistribution.Center,
                        PointDistribution.Center,
                        AxisPlacement.Origo),
                    false,
                    ImmutableHashSet<StructureDimensionKey>.Empty);

                // Writing the result into index 13 lets the category axis step and the
                // PlotDefinition property read it.
                message.OverwriteValue(13, plotDefinition);
            }

            //migrate simple category axis
            const int categoryAxisKindIndex = 1;
            const int categorySettingsIndex = 14;

            if (!message.IsExplicitlySet(categorySettingsIndex))
            {
                var categoryAxisKind = message.GetMemberValue<CategoryAxisKind>(categoryAxisKindIndex);
                // The value is read back from the message rather than reused from the block above,
                // so this also works when index 13 came from the stored data.
                var plotDefinition = (IPlotDefinitionWithCategoryAxis)message.GetMemberValue<IPlotDefinition>(13);

                // Starts from axis settings derived from the plot definition; only the axis
                // visibility then changes.
                var categoryAxis = CategoryAxisSettings.Create(plotDefinition, false);
                
                // A Simple legacy axis kind shows the category axis; every other kind hides it.
                if (categoryAxisKind == CategoryAxisKind.Simple)
                {
                    categoryAxis = categoryAxis.WithShowAxis(true);
                }
                else
                {
                    categoryAxis = categoryAxis.WithShowAxis(false);
                }

                // Stores the derived axis at index 14, where the CategoryAxisSettings property is
                // filled from.
                message.OverwriteValue(categorySettingsIndex, categoryAxis);
            }
        }
    }
}
