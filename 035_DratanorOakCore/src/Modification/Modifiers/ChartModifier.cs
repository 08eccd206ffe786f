/*
 * Turns cell values into a chart. Apply hands the plot definition a selector built from
 * ModifierCore and the series values, then applies number formatting to descendants of those
 * nodes, and finally bumps the package's stack index. The nested Serializer also folds older
 * category-axis data into the plot definition. The explicit interface members forward to the typed
 * With* methods, which always build a new instance.
 */
namespace Dratanor.Oak.Core.Modification.Modifiers;

using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Serialization.Composites;
using System;
using System.Collections.Generic;

public sealed class ChartModifier : IModifier, IModifierGraphicsProducer, IPlotDefinitionProvider, INumberFormatProvider, IResourceDependant
{
    public sealed class Serializer : CompositeSerializer<ChartModifier>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<ModifierCore>(0, nameof(ModifierCore));
            RegisterMember<IPlotDefinition>(1, nameof(ChartModifier.PlotDefinition));

            // Index 2 survives only as a migration slot, so category axis settings from older data
            // can still be read in Migrate.
            RegisterMigration<Oak.Core.Plotting.CategoryAxisSettings>(2);
            
            RegisterMember<NumberFormatSettingsContainer>(3, nameof(NumberFormatSettings));
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // Data saved without number formatting gets the default container.
            message.SetMigrationDefaultValue(3, NumberFormatSettingsContainer.Default);

            if (message.IsExplicitlySet(2))
            {
                var oldValue = message.GetMemberValue<Oak.Core.Plotting.CategoryAxisSettings>(2);
                var plotDefinition = message.GetMemberValue<IPlotDefinition>(1);

                // The old axis settings are merged only into definitions that support a category
                // axis; other definitions are written back unchanged, and the old value is
                // dropped.
                if (plotDefinition is IPlotDefinitionWithCategoryAxis pdca)
                {
                    plotDefinition = pdca.WithCategoryAxis(oldValue);
                }

                message.OverwriteValue(1, plotDefinition);
            }
        }
    }

    /// <summary>
    /// Starts with a fresh core and default number formatting; a null definition is rejected by the
    /// constructor.
    /// </summary>
    public static ChartModifier Create(IPlotDefinition plotDefinition)
    {
        return new ChartModifier(ModifierCore.Create(), plotDefinition, NumberFormatSettingsContainer.Default);
    }

    private ChartModifier(ModifierCore modifierCore, IPlotDefinition plotDefinition, NumberFormatSettingsContainer numberFormatSettings)
    {
        ModifierCore = modifierCore ?? throw new ArgumentNullException(nameof(modifierCore));
        PlotDefinition = plotDefinition ?? throw new ArgumentNullException(nameof(plotDefinition));
        NumberFormatSettings = numberFormatSettings ?? throw new ArgumentNullException(nameof(numberFormatSettings));
    }

    public FilterDomain AvailableDomains => FilterDomain.Cells;
    public AbstractIcons Icon => PlotDefinition.Icon;
    public ModifierCore ModifierCore { get; }
    public NumberFormatSettingsContainer NumberFormatSettings { get; }
    public IPlotDefinition PlotDefinition { get; }

    /// <summary>
    /// Intersects the core selector with the series' number values; for a waterfall it also accepts
    /// text values equal to "s" or "S", with each comparison made through
    /// StringComparisonOperator.Equals.
    /// </summary>
    private ISyntaxNodeSelector GetSelector()
    {
        if (PlotDefinition is IWaterfallPlotDefinition waterfall)
        {
            var numberSelector = Dratanor.Oak.Core.SyntaxStructure.Selectors.AnyNumberValueSelector.FromCompositeValueSource(waterfall.Series);
            var topSelector = Dratanor.Oak.Core.SyntaxStructure.Selectors.TextValueSelector.FromSeries(waterfall.Series, Dratanor.Oak.Core.Enums.StringComparisonOperator.Equals, "s");
            var bottomSelector = Dratanor.Oak.Core.SyntaxStructure.Selectors.TextValueSelector.FromSeries(waterfall.Series, Dratanor.Oak.Core.Enums.StringComparisonOperator.Equals, "S");
            var anySelector = Dratanor.Oak.Core.SyntaxStructure.Selectors.AnySelector.Create([numberSelector, topSelector, bottomSelector]);
            return new Dratanor.Oak.Core.SyntaxStructure.Selectors.AllSelector([ModifierCore.GetSelector(), anySelector]);
        }

        return new Dratanor.Oak.Core.SyntaxStructure.Selectors.AllSelector([
            ModifierCore.GetSelector(),
            Dratanor.Oak.Core.SyntaxStructure.Selectors.AnyNumberValueSelector.FromCompositeValueSource(PlotDefinition.Series)]);
    }

    /// <summary>
    /// Explicit implementations forward to the public methods, so interface callers and direct
    /// callers go through the same code.
    /// </summary>
    INumberFormatProvider INumberFormatProvider.WithNumberFormatSettings(NumberFormatSettingsContainer settings)
    {
        return WithNumberFormatSettings(settings);
    }

    IModifier IPlotDefinitionProvider.WithPlotDefinition(IPlotDefinition plotDefinition)
    {
        return WithPlotDefinition(plotDefinition);
    }

    public ISyntaxPackage Apply(ISyntaxPackage package)
    {
        // The selector is computed once and shared, so the plot and the number formatting target
        // the same nodes, with the formatting applied to their descendants.
        var selector = GetSelector();

        var calculationConfiguration = PlotConfiguration.Empty;

        package = PlotDefinition.Apply(package, new ModifierContextOwner(ModifierCore.Key), calculationConfiguration, selector, InjectionMode.Replace);

        package = NumberFormatSettings.Apply(new Dratanor.Oak.Core.SyntaxStructure.Selectors.DescendantsOfSelector(selector), package, PropertyOrigin.Modifier);

        // The stack index is raised by one only after both the plot and the formatting are in the
        // package.
        return package.BumpStackIndex(1);
    }

    public IEnumerable<ResourceItemKey> GetResourceKeys()
    {
        // Resource keys come only from the plot definition.
        return PlotDefinition.GetResourceKeys();
    }

    public bool IsDataEqual(IModifier other)
    {
        if (ReferenceEquals(this, other))
            return true;

        if (other is not ChartModifier chart)
            return false;

        // Equality covers the core, the plot definition and the number format settings, each
        // compared through IsDataEqual.
        return ModifierCore.IsDataEqual(chart.ModifierCore) &&
            PlotDefinition.IsDataEqual(chart.PlotDefinition) &&
            NumberFormatSettings.IsDataEqual(chart.NumberFormatSettings);
    }

    public IModifier WithModifierCore(ModifierCore modifierCore)
    {
        return new ChartModifier(modifierCore, PlotDefinition, NumberFormatSettings);
    }

    public ChartModifier WithNumberFormatSettings(NumberFormatSettingsContainer settings)
    {
        // Unlike CharacterStyleModifier, these copy methods always allocate, even for an unchanged
        // value, and a null argument throws in the constructor.
        return new(ModifierCore, PlotDefinition, settings);
    }

    public ChartModifier WithPlotDefinition(IPlotDefinition plotDefinition)
    {
        return new(ModifierCore, plotDefinition, NumberFormatSettings);
    }

    public ChartModifier WithSeries(SeriesStructure series)
    {
        // Changing the series rebuilds the definition through its own WithSeries, so the selector
        // in Apply follows the new series.
        return new(ModifierCore, PlotDefinition.WithSeries(series), NumberFormatSettings);
    }
}
