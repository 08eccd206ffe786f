/*
 * Builds default plot definitions for table charts from a PlotType, rebuilds an existing
 * definition under a new plot type, and supplies the filters used when customizations are carried
 * across. CreateDefaultTablePlotDefinition picks one definition factory per type, passing the
 * shared _valueAxisKeyGenerator (and _auxiliaryKeyGenerator for waterfalls), and for some types
 * adds a seeded StaticPlotStyle. FromChartPlotDefinition and FromTablePlotDefinition both create a
 * fresh default that keeps the old definition's ColorKey, then hand the new and old definitions to
 * FromPlotDefinition. CopyCustomizationsExcludingFactorySeed first strips seeded entries from a
 * source stack, then copies what is left through the IsNonAuxiliaryTarget filter.
 */
using System;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Theming;


namespace Dratanor.Oak.Core.Chart;


public sealed partial class PlotDefinitionFactory
    : IPlotDefinitionFactory
{
    /// <summary>
    /// Returns a new default definition for the given plot type, coloured by defaultColorKey; every
    /// branch builds its own definition, so no instance is shared between calls. Types without a
    /// branch in the switch throw InvalidOperationException rather than returning null.
    /// </summary>
    public IPlotDefinition CreateDefaultTablePlotDefinition(
        PlotType plotType,
        IColorSchemePointer defaultColorKey
    )
    {
        // Only the two waterfall types, both line types, StackedArea, StackedAreaVertical and
        // Stacked100Area receive a style here; every other branch returns the factory result as
        // is. Both waterfall branches seed a single visibility entry, set to true, for the
        // sum-line connector target: the horizontal one uses the Push overload that takes target
        // and value, the vertical one wraps them in a StaticCustomization first. The
        // label-placement stacks always push four entries in the same order: default series
        // labels, all value-axis labels, all category labels, all auxiliary labels. For example,
        // PlotType.LinePlot yields a horizontal line definition whose default series labels sit
        // outside (LabelPlacementOutside.Instance), axis and category labels use
        // AxisLabelPlacementOutside.All, and auxiliary labels use
        // AuxiliaryLabelPlacementDefault.Instance; the area branches differ only in placing series
        // labels at LabelPlacementInside.Center.
        return plotType switch
        {

            PlotType.Dumbbell => DumbbellPlotDefinition
                .CreateHorizontal(
                    defaultColorKey,
                    _valueAxisKeyGenerator
                ),
            PlotType.DumbbellVertical => DumbbellPlotDefinition
                .CreateVertical(
                    defaultColorKey,
                    _valueAxisKeyGenerator
                ),

            PlotType.StackedColumn => StackedColumnPlotDefinition
                .CreateDefault(
                    defaultColorKey,
                    _valueAxisKeyGenerator
                ),
            PlotType.StackedBar => StackedBarPlotDefinition
                .CreateDefault(
                    defaultColorKey,
                    _valueAxisKeyGenerator
                ),

            PlotType.ClusteredColumn => ClusteredColumnPlotDefinition
                .CreateDefault(
                    defaultColorKey,
                    _valueAxisKeyGenerator
                ),
            PlotType.ClusteredBar => ClusteredBarPlotDefinition
                .CreateDefault(
                    defaultColorKey,
                    _valueAxisKeyGenerator
                ),

            PlotType.Waterfall => WaterfallPlotDefinition
                .CreateHorizontal(
                    defaultColorKey,
                    _valueAxisKeyGenerator,
                    _auxiliaryKeyGenerator
                )
                .WithStyle(
                    StaticPlotStyle
                        .Empty
                        .WithVisibility(
                            StaticCustomizationStack<bool>
                                .Empty
                                .Push(new WaterfallSumlineConnectorCustomizatonTarget(), true)
                        )
                ),
            PlotType.WaterfallVertical => WaterfallPlotDefinition
                .CreateVertical(
                    defaultColorKey,
                    _valueAxisKeyGenerator,
                    _auxiliaryKeyGenerator
                )
                .WithStyle(
                    StaticPlotStyle
                        .Empty
                        .WithVisibility(
                            StaticCustomizationStack<bool>
                                .Empty
                                .Push(
                                    new StaticCustomization<bool>(
                                        new WaterfallSumlineConnectorCustomizatonTarget(),
                                        true
                                    )
                                )
                        )
                ),

            PlotType.LinePlot => LinePlotDefinition
                .CreateHorizontal(
                    defaultColorKey,
                    _valueAxisKeyGenerator
                ).WithStyle(
                    StaticPlotStyle.Empty.WithLabelPlacement(
                            StaticCustomizationStack<ILabelPlacement>
                                .Empty
                                .Push(
                                    new StaticCustomization<ILabelPlacement>(
                                        new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default),
                                        LabelPlacementOutside.Instance
                                    )
                                )
                                .Push(
                                    new StaticCustomization<ILabelPlacement>(
                                        new AllValueAxisLabelCustomizationTarget(),
                                        AxisLabelPlacementOutside.All
                                    )
                                )
                                .Push(
                                    new StaticCustomization<ILabelPlacement>(
                                        new AllCategoryLabelCustomizationTarget(),
                                        AxisLabelPlacementOutside.All
                                    )
                                )
                                .Push(
                                    new StaticCustomization<ILabelPlacement>(
                                        new AllAuxiliaryLabelCustomizationTarget(),
                                        AuxiliaryLabelPlacementDefault.Instance
                                    )
                                )
                    )
                ),

            PlotType.LinePlotVertical => LinePlotDefinition
                .CreateVertical(
                    defaultColorKey,
                    _valueAxisKeyGenerator
                ).WithStyle(
                    StaticPlotStyle.Empty.WithLabelPlacement(
                            StaticCustomizationStack<ILabelPlacement>
                                .Empty
                                .Push(
                                    new StaticCustomization<ILabelPlacement>(
                                        new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default),
                                        LabelPlacementOutside.Instance
                                    )
                                )
                                .Push(
                                    new StaticCustomization<ILabelPlacement>(
                                        new AllValueAxisLabelCustomizationTarget(),
                                        AxisLabelPlacementOutside.All
                                    )
                                )
                                .Push(
                                    new StaticCustomization<ILabelPlacement>(
                                        new AllCategoryLabelCustomizationTarget(),
                                        AxisLabelPlacementOutside.All
                                    )
                                )
                                .Push(
                                    new StaticCustomization<ILabelPlacement>(
                                        new AllAuxiliaryLabelCustomizationTarget(),
                                        AuxiliaryLabelPlacementDefault.Instance
                                    )
                                )
                    )
                ),

            PlotType.Stacked100Column => Stacked100ColumnPlotDefinition
                .CreateDefault(
                    defaultColorKey,
                    _valueAxisKeyGenerator
                ),
            PlotType.Stacked100Area => Stacked100AreaPlotDefinition
                .CreateHorizontal(
                    defaultColorKey,
                    _valueAxisKeyGenerator
                ).WithStyle(
                    StaticPlotStyle.Empty.WithLabelPlacement(
                            StaticCustomizationStack<ILabelPlacement>
                                .Empty
                                .Push(
                                    new StaticCustomization<ILabelPlacement>(
                                        new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default),
                                        LabelPlacementInside.Center
                                    )
                                )
                                .Push(
                                    new StaticCustomization<ILabelPlacement>(
                                        new AllValueAxisLabelCustomizationTarget(),
                                        AxisLabelPlacementOutside.All
                                    )
                                )
                                .Push(
                                    new StaticCustomization<ILabelPlacement>(
                                        new AllCategoryLabelCustomizationTarget(),
                                        AxisLabelPlacementOutside.All
                                    )
                                )
                                .Push(
                                    new StaticCustomization<ILabelPlacement>(
                                        new AllAuxiliaryLabelCustomizationTarget(),
                                        AuxiliaryLabelPlacementDefault.Instance
                                    )
                                )
                    )
                ),
            PlotType.Stacked100Bar => Stacked100BarPlotDefinition
                .CreateDefault(
                    defaultColorKey,
                    _valueAxisKeyGenerator
                ),

            PlotType.StackedArea => StackedAreaPlotDefinition
                .CreateHorizontal(
                    defaultColorKey,
                    _valueAxisKeyGenerator
                ).WithStyle(
                    StaticPlotStyle.Empty.WithLabelPlacement(
                            StaticCustomizationStack<ILabelPlacement>
                                .Empty
                                .Push(
                                    new StaticCustomization<ILabelPlacement>(
                                        new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default),
                                        LabelPlacementInside.Center
                                    )
                                )
                                .Push(
                                    new StaticCustomization<ILabelPlacement>(
                                        new AllValueAxisLabelCustomizationTarget(),
                                        AxisLabelPlacementOutside.All
                                    )
                                )
                                .Push(
                                    new StaticCustomization<ILabelPlacement>(
                                        new AllCategoryLabelCustomizationTarget(),
                                        AxisLabelPlacementOutside.All
                                    )
                                )
                                .Push(
                                    new StaticCustomization<ILabelPlacement>(
                                        new AllAuxiliaryLabelCustomizationTarget(),
                                        AuxiliaryLabelPlacementDefault.Instance
                                    )
                                )
                    )
                ),
            PlotType.StackedAreaVertical => StackedAreaPlotDefinition
                .CreateVertical(
                    defaultColorKey,
                    _valueAxisKeyGenerator
                ).WithStyle(
                    StaticPlotStyle.Empty.WithLabelPlacement(
                            StaticCustomizationStack<ILabelPlacement>
                                .Empty
                                .Push(
                                    new StaticCustomization<ILabelPlacement>(
                                        new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default),
                                        LabelPlacementInside.Center
                                    )
                                )
                                .Push(
                                    new StaticCustomization<ILabelPlacement>(
                                        new AllValueAxisLabelCustomizationTarget(),
                                        AxisLabelPlacementOutside.All
                                    )
                                )
                                .Push(
                                    new StaticCustomization<ILabelPlacement>(
                                        new AllCategoryLabelCustomizationTarget(),
                                        AxisLabelPlacementOutside.All
                                    )
                                )
                                .Push(
                                    new StaticCustomization<ILabelPlacement>(
                                        new AllAuxiliaryLabelCustomizationTarget(),
                                        AuxiliaryLabelPlacementDefault.Instance
                                    )
                                )
                    )
                ),
            PlotType.Stacked100AreaVertical => Stacked100AreaPlotDefinition
                .CreateVertical(
                    defaultColorKey,
                    _valueAxisKeyGenerator
                ),

            PlotType.StackedColumnWithLine => StackedBarWithLinePlotDefinition
                .CreateHorizontal(
                    defaultColorKey,
                    _valueAxisKeyGenerator
                ),

            PlotType.ClusteredColumnWithLine => ClusteredBarWithLinePlotDefinition
                .CreateHorizontal(
                    defaultColorKey,
                    _valueAxisKeyGenerator
                ),


            _ => throw new InvalidOperationException(
                $"Can not create plotdefinition of type [{plotType}]"
            )
        };
    }


    /// <summary>
    /// Converts an existing chart definition to plotType. The only part read from oldPlotDefinition
    /// here is its ColorKey; the whole old definition is then passed on to FromPlotDefinition along
    /// with the new default. oldPlotDefinition must not be null, because ColorKey is read from it
    /// directly.
    /// </summary>
    public IPlotDefinition FromChartPlotDefinition(
        PlotType plotType,
        IPlotDefinition oldPlotDefinition
    )
    {
        // The new default comes from the chart builder, not from the table switch above, so which
        // plot types are accepted depends on CreateDefaultChartPlotDefinition.
        var newPlotDefinition = CreateDefaultChartPlotDefinition(
            plotType,
            oldPlotDefinition.ColorKey
        );

        // Passes false as the third argument; FromTablePlotDefinition makes the same call with
        // true, and that flag, together with the builder used for the default, is the only
        // difference between the two conversions.
        return FromPlotDefinition(
            newPlotDefinition,
            oldPlotDefinition,
            false
        );
    }


    /// <summary>
    /// Table counterpart of FromChartPlotDefinition: builds the default through
    /// CreateDefaultTablePlotDefinition and keeps the old ColorKey. oldPlotDefinition must not be
    /// null, since its ColorKey is read before anything else.
    /// </summary>
    public IPlotDefinition FromTablePlotDefinition(
        PlotType plotType,
        IPlotDefinition oldPlotDefinition
    )
    {
        // A plotType with no branch in the table switch throws InvalidOperationException here,
        // before FromPlotDefinition runs, so the old definition is never handed on for that type.
        var newPlotDefinition = CreateDefaultTablePlotDefinition(
            plotType,
            oldPlotDefinition.ColorKey
        );

        // Passes true as the third argument, where the chart conversion passes false; the new
        // default comes first and the old definition second, matching the order used in
        // FromChartPlotDefinition.
        return FromPlotDefinition(
            newPlotDefinition,
            oldPlotDefinition,
            true
        );
    }

    /// <summary>
    /// A target counts as non-auxiliary only when neither predicate matches it. For example, a
    /// target that IsAuxiliaryShapeTarget matches, or one that IsPlotKindScopedSeriesTarget
    /// matches, returns false and is therefore not ported by
    /// CopyCustomizationsExcludingFactorySeed. Both checks must stay false for an entry to be
    /// copied.
    /// </summary>
    internal static bool IsNonAuxiliaryTarget(IStaticCustomizationTarget target) =>
        !IsAuxiliaryShapeTarget(target) &&
        !IsPlotKindScopedSeriesTarget(target);

    /// <summary>
    /// Copies customizations of one kind (visibility, label placement and so on) from source into
    /// destination in two steps: entries that match sourceFactorySeeds are removed, then the rest
    /// are filtered by target. The DynamicallyAccessedMembers annotation on T tells trimming
    /// analysis to keep T's public constructors and its public and non-public fields and
    /// properties. Neither input stack is passed on unchanged; the result comes back from
    /// CopyCustomizations.
    /// </summary>
    internal static StaticCustomizationStack<T> CopyCustomizationsExcludingFactorySeed<
        [DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors
            | DynamicallyAccessedMemberTypes.PublicFields
            | DynamicallyAccessedMemberTypes.NonPublicFields
            | DynamicallyAccessedMemberTypes.PublicProperties
            | DynamicallyAccessedMemberTypes.NonPublicProperties)]
        T
    >(
        StaticCustomizationStack<T> destination,
        StaticCustomizationStack<T> source,
        StaticCustomizationStack<T>? sourceFactorySeeds
    )
    {
        // Seeds are removed before the target filter runs. Suppose a user re-sets a seeded value,
        // such as the waterfall sum-line connector visibility set to true. Whether that entry
        // survives depends on how ExcludeFactorySeeds matches entries, not on this method. If
        // sourceFactorySeeds is null or empty, nothing is removed at this step.
        var filtered = ExcludeFactorySeeds(
            source,
            sourceFactorySeeds
        );

        // shouldPort is given IsNonAuxiliaryTarget as a method group, so CopyCustomizations can
        // check each remaining entry against the auxiliary-shape and plot-kind-scoped series
        // tests. How destination and the filtered entries are merged, including duplicate targets,
        // is decided by CopyCustomizations.
        return CopyCustomizations(
            destination,
            filtered,
            shouldPort: IsNonAuxiliaryTarget
        );
    }
}
