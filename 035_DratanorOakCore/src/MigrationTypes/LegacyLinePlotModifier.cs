/*
 * Reads a legacy line plot modifier and rebuilds its flat marker, colour, axis and structure
 * settings into a LinePlotDefinition and a CategoryAxisSettings. The nested Serializer keeps
 * members 1 to 11 as migration inputs or obsolete slots, and maps members 0, 12 and 13 to
 * properties. Migrate builds member 12 when the file lacks it, then derives member 13 from member
 * 12, so the definition must exist before the axis settings are computed. No defaults are
 * registered for the legacy members before they are read.
 */
using Dratanor.Data.Infrastructure;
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
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.MigrationTypes;


/// <summary>
/// An class needed for migration purposes.
/// </summary>
[Obsolete("This class is kept to support migrations")]
[SkipResourceRequirement("Legacy type used for migration")]
public partial class LegacyLinePlotModifier : IChartModifierMigrationType
{
    /// <summary>
    /// These explicit interface members, equality and the With copies throw NotSupportedException,
    /// so only the stored properties can be read from an instance.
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
    public LinePlotDefinition PlotDefinition { get; }

    /// <inheritdoc />
    public class Serializer : CompositeSerializer<LegacyLinePlotModifier>
    {
        /// <summary>
        /// A hidden value axis gets a manual major value of 0, and a shown axis is left as it is;
        /// either way the result is a one-element list.
        /// </summary>
        private static ImmutableArray<ValueAxisSettings> MigrateValueAxis(ValueAxisSettings valueAxisSettings)
        {
            if (!valueAxisSettings.ShowAxis)
            {
                valueAxisSettings = valueAxisSettings.WithMajorValue(ModableValue.Create(0d, SettingMode.Manual));
            }
            return ImmutableArray.Create(valueAxisSettings);
        }

        /// <inheritdoc />
        protected override void Configure()
        {
            SkipConstructor = true;
            // Member numbers are the stored layout. Members 0, 12 and 13 are properties, members
            // 4, 8 and 11 are obsolete and never read, and the rest are read only by Migrate.
            RegisterMember<ModifierCore>(0, nameof(ModifierCore));
            RegisterMigration<MarkerKind>(1);
            RegisterMigration<uint>(2);
            RegisterMigration<Color>(3);
            RegisterObsolete(4);
            RegisterMigration<CategoryAxisKind>(5);
            RegisterMigration<ValueAxisSettings>(6);
            RegisterMigration<SeriesStructure>(7);
            RegisterObsolete(8);
            RegisterMigration<ILegacyChartColorKey>(9);
            RegisterMigration<Thickness>(10);
            RegisterObsolete(11);
            RegisterMember<LinePlotDefinition>(12, nameof(PlotDefinition));
            RegisterMember<CategoryAxisSettings>(13, nameof(CategoryAxisSettings));
        }

        /// <inheritdoc />
        protected override void Migrate(IMigrationMessage message)
        {
            // Built only when the file has no plot definition; a stored member 12 is kept as it
            // is.
            if (!message.IsExplicitlySet(12))
            {
                var structure = message.GetMemberValue<SeriesStructure>(7);
                var markerKind = message.GetMemberValue<MarkerKind>(1);
                var size = message.GetMemberValue<uint>(2);
                var markerFillColor = message.GetMemberValue<Color>(3);
                var colorKey = message.GetMemberValue<ILegacyChartColorKey>(9);
                var thickness = message.GetMemberValue<Thickness>(10);
                // The structure direction sets both the axis position and the chart orientation.
                // Column puts the value axis on the right and makes the chart vertical. Any other
                // direction puts the axis below and makes the chart horizontal.
                var structurePosition = structure.Direction == DimensionDirection.Column ? Position.Right : Position.Below;
                var valueAxisSettings = MigrateValueAxis(message.GetMemberValue<ValueAxisSettings>(6).WithPosition(structurePosition));
                var key = message.GetMemberValue<ModifierCore>(0).Key;
                var direction = structure.Direction == DimensionDirection.Column 
                    ? ChartDirection.Vertical 
                    : ChartDirection.Horizontal;
                // The legacy colour key becomes a multi-colour scheme pointer for the lines.
                var colorSchemePointer = ColorSchemePointerMigrator.MigrateToMultiColor(colorKey);
                // The definition reuses the modifier key's Id and sets the marker fill as a manual
                // colour pointer built from the legacy marker colour. It wraps the legacy
                // thickness as a manual value and starts with StaticPlotStyle.Empty. Its category
                // axis has its second distribution set to Center combined with Extended.
                var definition = new LinePlotDefinition(new PlotDefinitionKey(key.Id),
                                                        colorSchemePointer,
                                                        1.0, 
                                                        markerKind, 
                                                        size,
                                                        ModableValue<IColorPointer>.Manual(ColorPointer.FromColor(markerFillColor)), 
                                                        valueAxisSettings, 
                                                        structure, 
                                                        [], 
                                                        [],
                                                        ModableValue<Thickness>.Manual(thickness),
                                                        Dratanor.Oak.Core.Modification.Modifiers.Settings.StaticPlotStyle.Empty, 
                                                        direction, 
                                                        CategoryAxisSettings.Create(PointDistribution.Center, PointDistribution.Center | PointDistribution.Extended, AxisPlacement.Origo, false),
                                                        false, 
                                                        false, 
                                                        false);
                // Storing member 12 here lets the category axis step read it back.
                message.OverwriteValue(12, definition);
            }

            const uint axisKindMemberNo = 5;
            const uint memberNo = 13;
            // Derived only when member 13 is absent. The cast of member 12 to
            // IPlotDefinitionWithCategoryAxis throws InvalidCastException if the definition does
            // not implement that interface.
            if (!message.IsExplicitlySet(memberNo))
            {
                var categoryAxisKind = message.GetMemberValue<CategoryAxisKind>(axisKindMemberNo);
                var categoryAxisValue = CategoryAxisSettings.Create((IPlotDefinitionWithCategoryAxis)message.GetMemberValue<IPlotDefinition>(12), false);
                // CategoryAxisKind.Simple shows the axis, and every other kind hides it.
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

    /// <inheritdoc />
    IPlotDefinition IPlotDefinitionProvider.PlotDefinition => PlotDefinition;
}
