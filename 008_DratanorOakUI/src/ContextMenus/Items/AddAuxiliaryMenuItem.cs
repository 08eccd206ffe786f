/*
 * Builds the auxiliaries submenu for a chart. The plot definition's type decides what is offered:
 * a CAGR auxiliary and a value-jump auxiliary, each wrapped in a baked AddAuxiliaryCommand that
 * targets the chart's plot definition. The start and end structure keys, and for clustered plots
 * the series key, come from the chart's result in the project pipeline's last result. The offer
 * therefore reflects the last pipeline run when the menu is built. Plot types outside the stacked
 * and clustered groups yield no items, and the submenu is then collapsed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.HistoryCommands;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.UI.Adapters;
using Dratanor.UI.WpfControls;

namespace Dratanor.Oak.UI.ContextMenus.Items;

public sealed class AddAuxiliaryMenuItem : IContextMenuItem
{
    private readonly IStatefulCommandHandlerContainer _commands;
    private readonly IProjectPipeline _projectPipeline;
    private ChartObject _chartObject;

    public AddAuxiliaryMenuItem(
        ChartObject chartObject,
        IProjectPipeline projectPipeline,
        IStatefulCommandHandlerContainer commands
    )
    {
        _chartObject = chartObject ?? throw new ArgumentNullException(nameof(chartObject));
        _projectPipeline =
            projectPipeline ?? throw new ArgumentNullException(nameof(projectPipeline));
        _commands = commands ?? throw new ArgumentNullException(nameof(commands));
    }

    /// <summary>
    /// Runs lazily: each auxiliary's command is baked only when the enumeration reaches it, and its
    /// header comes from AuxiliariesNameResolverService.
    /// </summary>
    private IEnumerable<ExtendedContextMenuItem> GetAuxiliariesItems()
    {
        foreach (IModifierAuxiliary auxiliary in GetAuxiliaries())
        {
            AddAuxiliaryCommand addAuxiliaryCommand =
                new(
                    _chartObject.Structure.PlotDefinition.Key,
                    Template.From(auxiliary)
                );
            IStatefulCommandHandler baked = _commands.Bake(addAuxiliaryCommand);

            string name = AuxiliariesNameResolverService.ResolveName(auxiliary);
            yield return new ExtendedContextMenuItem(
                new StatefulCommandAdapter(baked),
                name,
                Library.Meta.AbstractIcons.Edit
            );
        }
    }

    /// <summary>
    /// Yields two auxiliaries for the three stacked plot types, two for the three clustered ones,
    /// and nothing for any other plot definition. Stacked auxiliaries get
    /// ModifierAuxiliaryKey.Empty, and clustered ones a key from CreateUnique.
    /// </summary>
    internal IEnumerable<IModifierAuxiliary> GetAuxiliaries()
    {
        StructureDimensionKey from;
        StructureDimensionKey to;

        if (
            _chartObject.Structure.PlotDefinition is StackedColumnPlotDefinition
            || _chartObject.Structure.PlotDefinition is StackedBarPlotDefinition
            || _chartObject.Structure.PlotDefinition is StackedBarWithLinePlotDefinition
        )
        {
            (from, to) = GetStructureKeys();

            yield return StackedCagrModifierAuxiliary.Create(
                ModifierAuxiliaryKey.Empty,
                from,
                to
            );

            yield return StackedValueJumpModifierAuxiliary.Create(
                ModifierAuxiliaryKey.Empty,
                from,
                to
            );
        }
        else if (
            _chartObject.Structure.PlotDefinition is ClusteredColumnPlotDefinition
            || _chartObject.Structure.PlotDefinition is ClusteredBarPlotDefinition
            || _chartObject.Structure.PlotDefinition is ClusteredBarWithLinePlotDefinition
        )
        {
            // The tuple is deconstructed as (to, from) and passed on as (to, from), so Create
            // receives the first structure key and then the last, the same order as the stacked
            // branch. The one series key fills both series arguments.
            SeriesKey seriesKey = GetSeriesKeyForClustered();
            (to, from) = GetStructureKeys();

            yield return ClusteredCagrModifierAuxiliary.Create(
                ModifierAuxiliaryKey.CreateUnique(),
                to,
                from,
                seriesKey,
                seriesKey
            );

            yield return ClusteredValueJumpModifierAuxiliary.Create(
                ModifierAuxiliaryKey.CreateUnique(),
                to,
                from,
                seriesKey,
                seriesKey
            );
        }
    }

    /// <summary>
    /// Looks the chart up by its key in the last pipeline result. When the lookup yields no value,
    /// an empty sequence is returned instead of an error.
    /// </summary>
    private IEnumerable<(StructureDimensionKey str, SeriesKey ser)> GetPlotCrossSections()
    {
        return _projectPipeline
            .LastResult.FindPageObjectResult<IModifiablePageObjectResult>(_chartObject.Key)
            .PipeMaybe(x => x.GetPlotCrossSections(_chartObject.Structure.PlotDefinition.Key))
            .GetValueOrDefault(Enumerable.Empty<(StructureDimensionKey, SeriesKey)>());
    }

    /// <summary>
    /// Takes the series key of the first cross section, or SeriesKey.Empty when there are none.
    /// </summary>
    private SeriesKey GetSeriesKeyForClustered()
    {
        return GetPlotCrossSections()
            .Select(x => x.ser)
            .DefaultIfEmpty(SeriesKey.Empty)
            .First();
    }

    /// <summary>
    /// Distinct keeps the order of first appearance. For cross sections (A,s1), (A,s2), (B,s1),
    /// (C,s2) this returns (A, C). A single distinct key gives (A, A), and no cross sections give
    /// (Empty, Empty).
    /// </summary>
    private (StructureDimensionKey from, StructureDimensionKey to) GetStructureKeys()
    {
        IEnumerable<StructureDimensionKey> keys = GetPlotCrossSections()
            .Select(x => x.str)
            .DefaultIfEmpty(StructureDimensionKey.Empty)
            .Distinct();

        return (keys.First(), keys.Last());
    }

    public object CreateMenuItem()
    {
        ExtendedContextMenuItem menuItem = new()
        {
            Header = "Auliliaries",
            Icon = Library.Meta.AbstractIcons.Edit
        };

        foreach (ExtendedContextMenuItem item in GetAuxiliariesItems())
            menuItem.Items.Add(item);

        // An empty submenu is hidden rather than shown without children, which happens whenever
        // GetAuxiliaries yields nothing.
        if (menuItem.Items.Count == 0)
            menuItem.Visibility = System.Windows.Visibility.Collapsed;

        return menuItem;
    }
}
