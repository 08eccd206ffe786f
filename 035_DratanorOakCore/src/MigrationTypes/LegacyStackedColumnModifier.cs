/*
 * Declares the legacy vertical stacked-column modifier, which carries a modifier core, a
 * StackedColumnPlotDefinition and CategoryAxisSettings; its nested Serializer, which fills them
 * and migrates old data, lives in the other part of this partial class.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Serialization;
using Grunt.Chromatics;
using System;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.MigrationTypes
{
    /// <summary>
    /// A vertical bar chart modifier with values stacked, with each segment representing a
    /// value with a particular color.
    /// </summary>
    /// <remarks>
    /// This class is kept to support legacy serialized data. Legacy migrator is responsible for modifier creation.
    /// </remarks>
    [Obsolete("This class is kept to support migrations")]
    [Dratanor.Oak.Core.Resources.SkipResourceRequirement("Legacy type used for migration")]
    public partial class LegacyStackedColumnModifier : IChartModifierMigrationType, IPlotDefinitionProvider
    {
        /// <summary>
        /// Fallback border color that the Serializer sets for legacy slot 12, so stored data
        /// without that slot migrates with black borders.
        /// </summary>
        private static readonly Color s_defaultBorderColor = Colors.Black;

        /// <summary>
        /// Backed by slot 15. When the stored data lacks it, migration derives it from the plot
        /// definition and the legacy category axis kind.
        /// </summary>
        public CategoryAxisSettings CategoryAxisSettings { get; }

        public ModifierCore ModifierCore { get; }

        /// <summary>
        /// Backed by slot 14, either as stored or as built from the legacy slots during migration.
        /// </summary>
        public StackedColumnPlotDefinition PlotDefinition { get; }

        /// <summary>
        /// Exposes the typed column definition through the general interface, returning the same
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
    }
}
