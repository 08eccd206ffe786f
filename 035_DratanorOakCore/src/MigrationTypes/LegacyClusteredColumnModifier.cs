/*
 * Reads a legacy clustered column chart modifier and turns its old flat settings into a
 * ClusteredColumnPlotDefinition and a CategoryAxisSettings. The nested Serializer keeps members 1
 * to 12 as migration-only inputs or obsolete slots, and maps members 0, 13 and 14 to properties.
 * Migrate first sets defaults for members 10 to 12. It then builds member 13 from the legacy
 * inputs when the file lacks it. Last, it derives member 14 from member 13, so member 13 must be
 * filled before member 14 is computed. The modifier members of the interfaces throw
 * NotSupportedException.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library;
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
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.MigrationTypes;

/// <summary>
/// A column chart where individual columns are distributed horizontally,
/// to allow comparison across groups within each cluster.
/// </summary>
[Obsolete("This class is kept to support migrations")]
[SkipResourceRequirement("Legacy type used for migration")]
public partial class LegacyClusteredColumnModifier : IChartModifierMigrationType
{
    /// <summary>
    /// These explicit interface members, along with equality and the With copies below, throw
    /// NotSupportedException, so only ModifierCore, PlotDefinition and CategoryAxisSettings can be
    /// read from an instance.
    /// </summary>
    FilterDomain IModifier.AvailableDomains => throw new NotSupportedException();
    AbstractIcons IModifier.Icon => throw new NotSupportedException();

    bool IDataEquatable<IModifier>.IsDataEqual(IModifier? other) => throw new NotSupportedException();
    IModifier IModifier.WithModifierCore(ModifierCore modifierCore) => throw new NotSupportedException();
    IModifier IPlotDefinitionProvider.WithPlotDefinition(IPlotDefinition plotDefinition) => throw new NotSupportedException();

    /// <inheritdoc />
    public ModifierCore ModifierCore { get; }

    /// <summary>
    /// Contains data describing when/where category label are placed in the plot
    /// </summary>
    public CategoryAxisSettings CategoryAxisSettings { get; }

    /// <inheritdoc />
    public ClusteredColumnPlotDefinition PlotDefinition { get; }

    /// <summary>
    /// Border colour used as the default for member 11 when a file has none.
    /// </summary>
    private static readonly Color s_defaultBorderColor = Colors.Black;
    /// <summary>
    /// Default for the gap, member 10: a value of 10 in Automatic size mode.
    /// </summary>
    private static ModableValue<double, SizeSettingMode> s_defaultGap = ModableValue<double, SizeSettingMode>.Create(10d, SizeSettingMode.Automatic);

    /// <inheritdoc />
    IPlotDefinition IPlotDefinitionProvider.PlotDefinition => PlotDefinition;

    /// <inheritdoc />
    public class Serializer : CompositeSerializer<LegacyClusteredColumnModifier>
    {
        /// <summary>
        /// Builds the one-element value axis list that the plot definition takes. A hidden axis
        /// gets its major value forced to a manual 0: an axis with ShowAxis false and an automatic
        /// major value leaves here as 0 in Manual mode, while a shown axis passes through
        /// unchanged.
        /// </summary>
        private static ImmutableArray<ValueAxisSettings> MigrateValueAxis(ValueAxisSettings valueAxisSettings)
        {
            if (!valueAxisSettings.ShowAxis)
            {
                valueAxisSettings = valueAxisSettings.WithMajorValue(ModableValue.Create(0d,SettingMode.Manual));
            }
            return ImmutableArray.Create(valueAxisSettings);
        }

        /// <inheritdoc />
        protected override void Configure ()
        {
            SkipConstructor = true;

            // Member numbers are the stored layout. Members 0, 13 and 14 map to properties,
            // members 5 and 9 are obsolete and never read, and the rest are read only inside
            // Migrate, so reusing or renumbering any of them changes how existing files are read.
            RegisterMember<ModifierCore>(0, nameof(ModifierCore));
            RegisterMigration<ClusteredColumnLabelSettingsContainer>(1);
            RegisterMigration<CategoryAxisKind> (2);
            RegisterMigration<ValueAxisSettings>(3);
            RegisterMigration<SeriesStructure>(4);
            RegisterObsolete(5);
            RegisterMigration<ILegacyChartColorKey>(6);
            RegisterMigration<ModableValue<double, SizeSettingMode>>(7);
            RegisterMigration<Thickness>(8);
            RegisterObsolete(9);
            RegisterMigration<ModableValue<double, SizeSettingMode>>(10);
            RegisterMigration<Color>(11);
            RegisterMigration<BorderThicknessMode>(12);
            RegisterMember<ClusteredColumnPlotDefinition>(13, nameof(PlotDefinition));
            RegisterMember<CategoryAxisSettings>(14, nameof(CategoryAxisSettings));
        }

        /// <inheritdoc />
        protected override void Migrate(IMigrationMessage message)
        {
            // Defaults are set before any member is read, so files that lack 10, 11 or 12 still
            // yield a gap, a black border and no border thickness.
            message.SetMigrationDefaultValue(10, s_defaultGap);
            message.SetMigrationDefaultValue(11, s_defaultBorderColor);
            message.SetMigrationDefaultValue(12, BorderThicknessMode.None);

            // A definition is built only for files that have no stored member 13; a file that
            // already has one keeps it, and none of the legacy members are read.
            if (!message.IsExplicitlySet(13))
            {
                var valueAxisSettings = message.GetMemberValue<ValueAxisSettings>(3);
                // The value axis is moved to Position.Below, whatever position the file stored.
                valueAxisSettings = valueAxisSettings.WithPosition(Position.Below);
                if (valueAxisSettings.Position == Position.Right || valueAxisSettings.Position == Position.Left)
                {
                    valueAxisSettings = valueAxisSettings.WithPosition(Position.Below);
                }
                var labels = message.GetMemberValue<ClusteredColumnLabelSettingsContainer>(1);
                var structure = message.GetMemberValue<SeriesStructure>(4);
                var colorKey = message.GetMemberValue<ILegacyChartColorKey>(6);
                var width = message.GetMemberValue<ModableValue<double, SizeSettingMode>>(7);
                var border = message.GetMemberValue<Thickness>(8);
                var gap = message.GetMemberValue<ModableValue<double, SizeSettingMode>>(10);
                var borderColor = message.GetMemberValue<Color>(11);
                var borderThicknessMode = message.GetMemberValue<BorderThicknessMode>(12);
                // The single legacy border colour becomes a colour pointer, and the legacy colour
                // key becomes a multi-colour scheme pointer for the columns.
                var borderColorPointer = ColorPointerMigrator.Migrate(borderColor);
                // The plot definition key reuses the Id of the modifier's own key, so the
                // definition and its modifier carry the same Id.
                var key = message.GetMemberValue<ModifierCore>(0).Key;
                var colorSchemePointer = ColorSchemePointerMigrator.MigrateToMultiColor(colorKey);
                // Width and gap keep their ModableValue modes, the legacy border thickness is
                // wrapped as a manual value, and the thickness mode is converted with
                // GetMigratedNumeric. The category axis starts with both distributions centred and
                // placed at AxisPlacement.Origo.
                var definition = new ClusteredColumnPlotDefinition(new PlotDefinitionKey(key.Id),
                                                                              colorSchemePointer,
                                                                              borderColorPointer,
                                                                              borderThicknessMode.GetMigratedNumeric(),
                                                                              labels, 
                                                                              MigrateValueAxis(valueAxisSettings),
                                                                              structure,
                                                                              [], 
                                                                              [],
                                                                              width,
                                                                              ModableValue<Thickness>.Manual(border),
                                                                              gap,
                                                                              CategoryAxisSettings.Create(PointDistribution.Center, PointDistribution.Center, AxisPlacement.Origo, false));
                // Writing member 13 here makes the new definition readable by the category axis
                // step below.
                message.OverwriteValue(13, definition);
            }

            // Member 13 now holds either the stored definition or the one just built.
            IPlotDefinition plotDefinition = message.GetMemberValue<IPlotDefinition>(13);
            const uint axisKindMemberNo = 2;
            const uint memberNo = 14;
            // Member 14 is derived only when the file lacks it. Its settings start from the plot
            // definition through a cast, which throws InvalidCastException if member 13 does not
            // implement IPlotDefinitionWithCategoryAxis.
            if (!message.IsExplicitlySet(memberNo))
            {
                var categoryAxisKind = message.GetMemberValue<CategoryAxisKind>(axisKindMemberNo);
                var categoryAxisValue = CategoryAxisSettings.Create((IPlotDefinitionWithCategoryAxis)plotDefinition, false);
                // The legacy axis kind decides only visibility: CategoryAxisKind.Simple shows the
                // axis, and any other kind hides it.
                if (categoryAxisKind == CategoryAxisKind.Simple)
                {
                    categoryAxisValue = categoryAxisValue.WithShowAxis(true);
                }
                else
                {
                    categoryAxisValue = categoryAxisValue.WithShowAxis(false);
                }
                message.OverwriteValue(memberNo, categoryAxisValue);
            }
        }
    }
}
