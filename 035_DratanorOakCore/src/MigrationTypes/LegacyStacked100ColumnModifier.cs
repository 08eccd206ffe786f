/*
 * Reads stored Stacked 100% column modifiers and derives their category axis settings when the
 * stored data has none. Configure maps slot 0 to ModifierCore, slot 3 to PlotDefinition and slot 4
 * to CategoryAxisSettings. It registers slot 1 as a migration-only CategoryAxisKind and slot 2 as
 * obsolete. When slot 4 was not explicitly set, Migrate combines the plot definition with the old
 * axis kind. All other modifier members throw, leaving instances usable only for reading those
 * properties.
 */
using System;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Data;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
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
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.MigrationTypes;

/// <summary>
/// Represents a modifier specific for the plot type Stacked 100% column.
/// </summary>
[Obsolete("This class is kept to support migrations")]
[SkipResourceRequirement("Legacy type used for migration")]
public class LegacyStacked100ColumnModifier : IChartModifierMigrationType
{
    /// <summary>
    /// These explicit interface members throw NotSupportedException whenever they are called; only
    /// the three public properties carry data.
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
    public Stacked100ColumnPlotDefinition PlotDefinition { get; }

    /// <summary>
    /// Custom serializer for <see cref="LegacyStacked100ColumnModifier"/>.
    /// </summary>
    public class Serializer : CompositeSerializer<LegacyStacked100ColumnModifier>
    {
        /// <inheritdoc/>
        protected override void Configure()
        {
            // No constructor takes these values, so construction is skipped. Each slot below names
            // the get-only property it maps to.
            SkipConstructor = true;
            const uint ModifierCoreIndex = 0;
            RegisterMember<ModifierCore>(ModifierCoreIndex, nameof(ModifierCore));

            // Slot 1 has no matching property and is registered only so that Migrate can read the
            // legacy axis kind.
            const uint CategoryAxisKindIndex = 1;
            RegisterMigration<CategoryAxisKind>(CategoryAxisKindIndex);

            // Slot 2 is obsolete but stays registered, so the later slot numbers do not shift.
            const uint NameIndex = 2;
            RegisterObsolete(NameIndex);

            const uint PlotDefinitionIndex = 3;
            RegisterMember<Stacked100ColumnPlotDefinition>(PlotDefinitionIndex, nameof(PlotDefinition));

            // Older data lacks slot 4; Migrate supplies it then.
            const uint CategoryAxisSettingsIndex = 4;
            RegisterMember<CategoryAxisSettings>(CategoryAxisSettingsIndex, nameof(CategoryAxisSettings));
        }

        /// <inheritdoc/>
        protected override void Migrate(IMigrationMessage message)
        {
            // These constants duplicate the slots in Configure and must change together with them.
            const uint CategoryAxisKindIndex = 1;
            const uint CategoryAxisSettingsIndex = 4;

            // A slot 4 that was explicitly stored is never replaced.
            if (!message.IsExplicitlySet(CategoryAxisSettingsIndex))
            {
                CategoryAxisKind categoryAxisKind = message.GetMemberValue<CategoryAxisKind>(CategoryAxisKindIndex);

                // The literal 3 is the PlotDefinition slot. The cast throws InvalidCastException
                // if that definition does not implement IPlotDefinitionWithCategoryAxis.
                CategoryAxisSettings categoryAxisSettings = CategoryAxisSettings.Create(
                    (IPlotDefinitionWithCategoryAxis)message.GetMemberValue<IPlotDefinition>(3), false);

                // The axis is shown only for CategoryAxisKind.Simple; every other stored kind
                // hides it.
                if (categoryAxisKind == CategoryAxisKind.Simple)
                    categoryAxisSettings = categoryAxisSettings.WithShowAxis(true);
                else
                    categoryAxisSettings = categoryAxisSettings.WithShowAxis(false);

                // Overwriting slot 4 makes the derived settings the value that is read for
                // CategoryAxisSettings.
                message.OverwriteValue(CategoryAxisSettingsIndex, categoryAxisSettings);
            }
        }
    }
}
