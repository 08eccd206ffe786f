/*
 * Widens an existing selection on an agenda, Gantt or plot page object by one step, such as one
 * series to all series or a data point label to its series label. Each public FromSelectionResult
 * overload checks which part of the current selection is set, in a fixed order, and hands that
 * part to private helpers that map each concrete selection type through a switch. Composite
 * selections are widened element by element, then collapsed to an "all" selection when every
 * element already is one or when their resolved keys cover every item in the plot definition. A
 * null return means nothing could be widened.
 */
using System.Collections.Immutable;
using Dratanor.Foundation.Extension;
using Dratanor.Oak.Core.Agenda;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.SelectionSystem.Modules;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Processes.Selection;

public static class ExpandSelection
{
    /// <summary>
    /// Returns null when the agenda selection has no sub-selection. A chapter sub-selection is
    /// replaced by its widened form. A column sub-selection keeps its SelectedKeys and widens only
    /// its chapter part. Any other sub-selection returns the original selection unchanged. The
    /// `with` copies keep every other property of the agenda selection.
    /// </summary>
    public static AgendaPageObjectSelection? FromSelectionResult(AgendaPageObjectSelectionResult agendaSelectionResult)
    {
        var agendaObjectSelection = agendaSelectionResult.AgendaObjectSelection;
        if (agendaObjectSelection.SubSelection == null) return null;

        return agendaObjectSelection.SubSelection switch
        {
            IAgendaChapterSelection chapterSelection =>
                agendaObjectSelection with
                {
                    SubSelection = FromChapterSelection(chapterSelection, agendaSelectionResult.AgendaObjectResult.StructureResult),
                },
            AgendaColumnSelection columnSelection =>
                agendaObjectSelection with
                {
                    SubSelection = new AgendaColumnSelection(columnSelection.SelectedKeys, FromChapterSelection(columnSelection.Chapters,
                        agendaSelectionResult.AgendaObjectResult.StructureResult)),
                },
            _ => agendaObjectSelection,
        };
    }

    /// <summary>
    /// Only the first non-empty kind is widened, in the order processes, milestones, swimlane
    /// separators, bars. The result holds every item of that kind from the Gantt structure and
    /// drops any other kinds that were selected. Returns null when all four are empty.
    /// </summary>
    public static GanttObjectSelection? FromSelectionResult(GanttObjectSelectionResult selectionResult)
    {
        if (!selectionResult.GanttObjectSelection.Processes.IsEmpty)
        {
            // Flattens swimlanes, then activities, then processes, so keys come out in structure
            // order.
            var processes = selectionResult.GanttObjectResult.GanttObject.Structure.Swimlanes
                .SelectMany(x => x.Activities.SelectMany(a => a.Processes.Select(p => p.Key)));

            return GanttObjectSelection.Create(selectionResult.PageObjectKey) with
            {
                Processes = processes.Select(x => new GanttProcessSelection(x)).ToImmutableArray(),
            };
        }

        if (!selectionResult.GanttObjectSelection.Milestones.IsEmpty)
        {
            var milestones = selectionResult.GanttObjectResult.GanttObject.Structure.Milestones.Select(x => x.Key);

            return GanttObjectSelection.Create(selectionResult.PageObjectKey) with
            {
                Milestones = milestones.Select(x => new GanttMilestoneSelection(x)).ToImmutableArray(),
            };
        }

        if (!selectionResult.GanttObjectSelection.SwimlaneSeparator.IsEmpty)
        {
            // Skip(1) yields one key per swimlane after the first. Three swimlanes give two
            // separator selections, keyed by the second and third swimlane.
            var separators = selectionResult.GanttObjectResult.GanttObject.Structure.Swimlanes.Skip(1).Select(x => x.Key);

            return GanttObjectSelection.Create(selectionResult.PageObjectKey) with
            {
                SwimlaneSeparator = separators.Select(x => new GanttSwimlaneSeparatorSelection(x)).ToImmutableArray(),
            };
        }

        if (!selectionResult.GanttObjectSelection.Bars.IsEmpty)
        {
            var bars = selectionResult.GanttObjectResult.GanttObject.Structure.Swimlanes
                .SelectMany(x => x.Activities.SelectMany(a => a.Bars.Select(p => p.Key)));

            return GanttObjectSelection.Create(selectionResult.PageObjectKey) with
            {
                Bars = bars.Select(x => new GanttBarSelection(x)).ToImmutableArray(),
            };
        }

        return null;
    }

    /// <summary>
    /// The parts are checked in the order series, label, auxiliaries, auxiliary shapes, waterfall
    /// connectors, dumbbell connectors, and only the first part that is set is widened. Returns
    /// null when none is set, or when an auxiliary branch lacks a plot definition.
    /// </summary>
    public static PlotSelection? FromSelectionResult(PlotSelectionResult plotSelectionResult)
    {
        var selection = plotSelectionResult.PlotSelection;

        if (selection.SeriesSelection != null)
        {
            var series = FromSeriesSelection(selection.SeriesSelection, plotSelectionResult);
            return PlotSelection.Create(plotSelectionResult.PlotDefinitionKey, series);
        }

        // A missing label selection is marked by NoneLabelSelection, not by null.
        if (selection.LabelSelection is not NoneLabelSelection)
        {
            var label = FromLabelSelection(plotSelectionResult);
            return PlotSelection.Create(plotSelectionResult.PlotDefinitionKey, label);
        }

        if (selection.AuxiliarySelections != null)
        {
            // Widening auxiliaries needs the plot definition to resolve keys, so a missing
            // definition result or definition gives null instead of a partial selection.
            if (plotSelectionResult.PlotDefinitionResult?.PlotDefinition == null) return null;
            var auxiliary = FromAuxiliarySelection(selection.AuxiliarySelections, plotSelectionResult,
                plotSelectionResult.PlotDefinitionResult.PlotDefinition);
            return PlotSelection.Create(plotSelectionResult.PlotDefinitionKey, auxiliary);
        }

        if (selection.AuxiliaryShapeSelection != null)
        {
            if (plotSelectionResult.PlotDefinitionResult?.PlotDefinition == null) return null;
            var auxiliary = FromAuxiliaryShapeSelection(selection.AuxiliaryShapeSelection,
                plotSelectionResult.PlotDefinitionResult.PlotDefinition.AuxiliaryShapes,
                plotSelectionResult.PlotDefinitionResult.PlotDefinition);
            return PlotSelection.Create(plotSelectionResult.PlotDefinitionKey, auxiliary);
        }

        if (selection.WaterfallConnectorSelection != null)
        {
            // Waterfall connectors have no intermediate level here, so any connector selection
            // goes straight to all connectors.
            IWaterfallConnectorSelection auxiliary = new AllWaterfallConnectorsSelection();
            return PlotSelection.Create(plotSelectionResult.PlotDefinitionKey, auxiliary);
        }

        if (selection.DumbbellConnectorSelection != null)
        {
            IDumbbellConnectorSelection auxiliary = new AllDumbbellConnectorSelection(plotSelectionResult.PlotDefinitionKey);
            return PlotSelection.Create(plotSelectionResult.PlotDefinitionKey, auxiliary);
        }

        return null;
    }

    /// <summary>
    /// Widens each child of the composite one step. If every child became AllAuxiliariesSelection,
    /// that is the result; an empty composite also ends here, because All is true on an empty
    /// sequence. Otherwise those children are dropped and the rest are kept, unless their distinct
    /// resolved keys cover every auxiliary of the plot. Example: with three auxiliaries, children
    /// resolving to {a,b} and {b,c} give three distinct keys, so the result is all auxiliaries.
    /// </summary>
    private static IAuxiliarySelection ExpandCompositeAuxiliarySelection(CompositeAuxiliarySelecton composite,
        PlotSelectionResult result,
        IPlotDefinition plotDefinition)
    {
        // The projection is deferred, so All, SelectMany and ToImmutableArray below each run the
        // child expansion again.
        var modifierSelections = composite.ModifierSelections
            .Select(x => FromAuxiliarySelection(x, result, plotDefinition));

        if (modifierSelections.All(x => x is AllAuxiliariesSelection)) return new AllAuxiliariesSelection();
        modifierSelections = modifierSelections.Where(x => x is not AllAuxiliariesSelection);

        // Keys are resolved against plotDefinition while the total comes from result.
        // FromSelectionResult passes the same definition for both.
        var plotModifiers = result.PlotDefinitionResult?.PlotDefinition.Auxiliaries ?? ImmutableArray<IModifierAuxiliary>.Empty;

        var selectionResultModifierTypes = modifierSelections.SelectMany(x => x.ResolveAuxiliaryKeys(plotDefinition)).Distinct().Count();

        // The Length > 0 guard stops a plot with no auxiliaries from matching zero resolved keys
        // and becoming an all-selection.
        if (selectionResultModifierTypes == plotModifiers.Length && plotModifiers.Length > 0)
        {
            return new AllAuxiliariesSelection();
        }

        return new CompositeAuxiliarySelecton(modifierSelections.ToImmutableArray());
    }

    /// <summary>
    /// Same collapse rules as the auxiliary composite above, but coverage is measured against the
    /// auxShapes array passed in, which FromSelectionResult takes from the plot definition.
    /// </summary>
    private static IAuxiliaryShapeSelection ExpandCompositeAuxiliaryShapeSelection(CompositeAuxiliaryShapeSelection composite,
        ImmutableArray<IAuxiliaryShape> auxShapes,
        IPlotDefinition plotDefinition)
    {
        var selections = composite.Selections.Select(x =>
            FromAuxiliaryShapeSelection(x, auxShapes, plotDefinition));

        if (selections.All(x => x is AllAuxiliaryShapesSelection)) return new AllAuxiliaryShapesSelection();
        selections = selections.Where(x => x is not AllAuxiliaryShapesSelection);

        var selectionResultModifierTypes = selections.SelectMany(x => x.ResolveKeys(plotDefinition)).Distinct().Count();

        if (selectionResultModifierTypes == auxShapes.Length && auxShapes.Length > 0)
        {
            return new AllAuxiliaryShapesSelection();
        }

        return new CompositeAuxiliaryShapeSelection(selections.ToImmutableArray());
    }

    /// <summary>
    /// Each arm moves one level up. A connector becomes a single selection of the connector type. A
    /// multi connector becomes a multi selection of singles. Single or multi selections become all
    /// auxiliaries of their type. All-of-type becomes all auxiliaries. Composites recurse. Anything
    /// else, including an existing all-selection, is returned as is. Arms are tested top to bottom,
    /// so the connector arms are checked before the general single and multi arms.
    /// </summary>
    private static IAuxiliarySelection FromAuxiliarySelection(IAuxiliarySelection selection,
        PlotSelectionResult result,
        IPlotDefinition plotDefinition)
    {
        return selection switch
        {
            ConnectorAuxiliarySelection connector => new SingleAuxiliarySelection(ConnectorAuxiliarySelection.AuxiliaryType, connector.Key),
            MultiConnectorAuxiliarySelection multi => new MultiAuxiliarySelection(MultiConnectorAuxiliarySelection.AuxiliaryType,
                multi.ConnectorSelections.Select(x => new SingleAuxiliarySelection(MultiConnectorAuxiliarySelection.AuxiliaryType, x.Key))
                    .ToImmutableArray()),
            SingleAuxiliarySelection single => new AllAuxiliariesOfTypeSelection(single.AuxiliaryType),
            MultiAuxiliarySelection multi => new AllAuxiliariesOfTypeSelection(multi.AuxiliaryType),
            CompositeAuxiliarySelecton composite => ExpandCompositeAuxiliarySelection(composite, result, plotDefinition),
            AllAuxiliariesOfTypeSelection => new AllAuxiliariesSelection(),
            _ => selection,
        };
    }

    /// <summary>
    /// Single and multi shape selections widen to all shapes of their type, all-of-type widens to
    /// every shape, and a connected-shape selection is replaced by its own ExpandedSelection.
    /// Composites recurse, and other selections stay unchanged.
    /// </summary>
    private static IAuxiliaryShapeSelection FromAuxiliaryShapeSelection(IAuxiliaryShapeSelection selection,
        ImmutableArray<IAuxiliaryShape> auxShapes,
        IPlotDefinition plotDefinition)
    {
        return selection switch
        {
            SingleAuxiliaryShapeSelection single => new AllAuxiliaryShapesOfTypeSelection(single.ShapeType),
            ConnectedAuxiliaryShapeSelection => ConnectedAuxiliaryShapeSelection.ExpandedSelection,
            MultiAuxiliaryShapeSelection multi => new AllAuxiliaryShapesOfTypeSelection(multi.ShapeType),
            AllAuxiliaryShapesOfTypeSelection => new AllAuxiliaryShapesSelection(),
            CompositeAuxiliaryShapeSelection composite => ExpandCompositeAuxiliaryShapeSelection(composite, auxShapes, plotDefinition),
            _ => selection,
        };
    }

    /// <summary>
    /// An empty key set gives all inactive chapters. Otherwise the distinct levels of the selected
    /// chapters are collected. If there is exactly one level, the result selects that level.
    /// Example: two chapters both at level 2 give a level-2 selection. Mixed levels, or keys that
    /// match no chapter, fall to ContainsActive, choosing all chapters or all inactive ones.
    /// </summary>
    private static IAgendaChapterSelection FromChapterSelection(AgendaChaptersSelection selection,
        IAgendaStructureResult structureResult)
    {
        if (selection.Keys.IsEmpty) return new AgendaAllInactiveChapterSelection();

        // Deferred query, so Count() and First() each enumerate the chapters.
        var chapters = structureResult.Chapters
            .Where(x => selection.Keys.Contains(x.Key))
            .Select(x => x.ChapterIndex.Level)
            .Distinct();

        if (chapters.Count() == 1) return new AgendaChapterLevelSelection(chapters.First());

        return selection.ContainsActive
            ? new AgendaAllChaptersSelection()
            : new AgendaAllInactiveChapterSelection();
    }

    /// <summary>
    /// A key missing from the structure falls back to all inactive chapters rather than failing.
    /// </summary>
    private static IAgendaChapterSelection FromChapterSelection(AgendaSingleChapterSelection selection,
        IAgendaStructureResult structureResult)
    {
        var chapter = structureResult.Chapters.FirstOrDefault(x => x.Key == selection.Key);
        if (chapter == null) return new AgendaAllInactiveChapterSelection();
        return new AgendaChapterLevelSelection(chapter.ChapterIndex.Level);
    }

    private static IAgendaChapterSelection FromChapterSelection(IAgendaChapterSelection selection,
        IAgendaStructureResult structureResult)
    {
        // True when the structure has at least two distinct chapter levels. With a single level,
        // one chapter widens straight to all inactive chapters instead of to its level.
        var containsTotal = structureResult.Chapters.Select(x => x.ChapterIndex.Level).Distinct().Skip(1).Any();

        // Active, all-inactive and level selections all widen to every chapter. Unknown selection
        // types pass through unchanged.
        return selection switch
        {
            AgendaSingleChapterSelection => containsTotal ? FromChapterSelection((AgendaSingleChapterSelection)selection, structureResult) : new AgendaAllInactiveChapterSelection(),
            AgendaActiveChapterSelection => new AgendaAllChaptersSelection(),
            AgendaChaptersSelection => FromChapterSelection((AgendaChaptersSelection)selection, structureResult),
            AgendaAllInactiveChapterSelection => new AgendaAllChaptersSelection(),
            AgendaChapterLevelSelection => new AgendaAllChaptersSelection(),
            _ => selection,
        };
    }

    /// <summary>
    /// The composite below is the widest label selection. Selecting any one of its parts widens to
    /// the whole set.
    /// </summary>
    private static ILabelSelection FromLabelSelection(PlotSelectionResult plotSelectionResult)
    {
        // Built on every call, even when the matched arm does not use it.
        var default_ = CompositeLabelSelection.Create([
            new PlotLabelSelection(),
            new PlotCategoryLabelSelection(),
            new AllTotalLabelsSelection(),
            new SeriesLabelOfTypeSelection(SeriesLabelType.Full),
        ]);

        // Point-level labels widen to their series label, a series label widens to all series
        // labels of its type, and category and total labels widen to their plot-wide forms. Axis
        // labels and titles and unknown types are returned unchanged.
        return plotSelectionResult.PlotSelection.LabelSelection switch
        {
            AllTotalLabelsSelection => default_,
            PlotCategoryLabelSelection => default_,
            PlotLabelSelection => default_,
            SeriesLabelSelection single => new SeriesLabelOfTypeSelection(single.Type),
            SeriesLabelOfTypeSelection => default_,
            DataPointLabelSelection dataPoint => new SeriesLabelSelection(dataPoint.SeriesKey),
            CompositeLabelSelection composite => FromCompositeLabelSelection(composite, plotSelectionResult),
            IAuxiliaryLabelSelection auxiliary => AuxiliarySelectionModule.ExpandAuxiliaryLabelSelection(auxiliary),
            CategoryLabelSelection => new PlotCategoryLabelSelection(),
            CategoryLevelLabelSelection => new PlotCategoryLabelSelection(),
            ScatterDataPointLabelSelection scatterLabel => new SeriesLabelSelection(scatterLabel.SeriesKey),
            TotalLabelSelection => new AllTotalLabelsSelection(),
            ValueAxisLabelSelection => plotSelectionResult.PlotSelection.LabelSelection,
            CategoryAxisTitleSelection => plotSelectionResult.PlotSelection.LabelSelection,
            ValueAxisTitleSelection => plotSelectionResult.PlotSelection.LabelSelection,
            _ => plotSelectionResult.PlotSelection.LabelSelection,
        };
    }

    /// <summary>
    /// When the info reports all categories, one plot-wide selection is added for each label kind
    /// present. Full series labels are added only when series, category and total labels are all
    /// present. A single result is returned bare, so series labels alone give just
    /// PlotLabelSelection. If no kind is present, the result is an empty composite.
    /// </summary>
    private static ILabelSelection FromCompositeLabelSelection(CompositeLabelSelection composite,
        PlotSelectionResult plotSelectionResult)
    {
        var info = CompositeLabelSelectionInfo.Create(composite, plotSelectionResult);

        if (info.AllCategories)
        {
            var expanded = ImmutableArray.CreateBuilder<ILabelSelection>();
            if (info.HasSeries) expanded.Add(new PlotLabelSelection());
            if (info.HasCategoryLabels) expanded.Add(new PlotCategoryLabelSelection());
            if (info.HasTotalLabels) expanded.Add(new AllTotalLabelsSelection());
            if (info.HasSeries && info.HasCategoryLabels && info.HasTotalLabels)
                expanded.Add(new SeriesLabelOfTypeSelection(SeriesLabelType.Full));

            if (expanded.Count == 1) return expanded.First();
            return CompositeLabelSelection.Create(expanded.ToImmutable());
        }

        // Without all categories, series labels stay per series key, while category and total
        // labels still become plot-wide.
        var selections = ImmutableArray.CreateBuilder<ILabelSelection>();
        if (info.HasSeries) selections.AddRange(info.SeriesKeys.Select(x => new SeriesLabelSelection(x)));
        if (info.HasCategoryLabels) selections.Add(new PlotCategoryLabelSelection());
        if (info.HasTotalLabels) selections.Add(new AllTotalLabelsSelection());

        return CompositeLabelSelection.Create(selections.ToImmutable());
    }

    private static ISeriesSelection FromSeriesSelection(ISeriesSelection seriesSelection,
        PlotSelectionResult plotSelectionResult)
    {
        // Only entries of type SeriesResult contribute keys, so "all series" means all such
        // results.
        var seriesKeys = plotSelectionResult.Series.OfType<SeriesResult>().Select(x => x.Key)
            .ToImmutableArray();

        // A segment widens to its series, and a single or multi series widens to every series.
        // Scatter points widen to their scatter series, and a scatter series widens to all scatter
        // series. Composites are grouped by series in the helpers below.
        return seriesSelection switch
        {
            SeriesSegmentSelection x => new SingleSeriesSelection(x.SeriesKey),
            SingleSeriesSelection => MultiSeriesSelection.Create(seriesKeys),
            MultiSeriesSelection => MultiSeriesSelection.Create(seriesKeys),
            CompositeSeriesSelection composite => FromCompositeSeriesSelection(composite, plotSelectionResult, seriesKeys),
            ScatterDataPointSelection scatterPoint => new ScatterSeriesSelection(scatterPoint.SeriesKey),
            ScatterSeriesSelection => CompositeSeriesSelection2.Create(seriesKeys.Select(x => new ScatterSeriesSelection(x)).Cast<ISeriesSelection>().ToImmutableArray()),
            CompositeSeriesSelection2 compositeScatter => FromCompositeSeriesSelection2(compositeScatter, plotSelectionResult, seriesKeys),
            _ => seriesSelection,
        };
    }

    private static ISeriesSelection FromCompositeSeriesSelection(CompositeSeriesSelection composite,
        PlotSelectionResult plotSelectionResult,
        ImmutableArray<SeriesKey> resultSeriesKeys)
    {
        // Groups the selected segments by series. A series counts as fully selected when its
        // distinct series-and-category pairs equal the plot's category count. The anonymous type
        // gives value equality, so a repeated segment counts once.
        var selections = composite.Selections
            .Select(x => new { SeriesKey = x.SeriesKey, CategoryKey = x.CategoryKey })
            .GroupBy(x => x.SeriesKey)
            .Select(x => new
            {
                Key = x.Key,
                AllCategories = x.Distinct().Count() == plotSelectionResult.Categories.Length,
            }).ToImmutableArray();

        // With one series, a full selection widens to every series, and a partial one narrows to
        // just that series. Example: with four categories, series A with four segments and B with
        // two give a multi selection of A and B.
        if (selections.Length == 1)
        {
            return selections.First().AllCategories
                ? MultiSeriesSelection.Create(resultSeriesKeys)
                : MultiSeriesSelection.Create([selections.First().Key]);
        }

        if (selections.All(x => x.AllCategories)) return MultiSeriesSelection.Create(resultSeriesKeys);
        return MultiSeriesSelection.Create(selections.Select(x => x.Key).ToImmutableArray());
    }

    private static ISeriesSelection FromCompositeSeriesSelection2(CompositeSeriesSelection2 composite,
        PlotSelectionResult plotSelectionResult,
        ImmutableArray<SeriesKey> resultSeriesKeys)
    {
        // The scatter version gets its per-series coverage from GetInfo instead of grouping
        // segments here.
        var infos = composite.GetInfo(plotSelectionResult);

        // Same rules as the non-scatter composite, except a single partly covered series returns a
        // bare ScatterSeriesSelection rather than a composite.
        if (infos.Length == 1)
        {
            return infos.First().AllCategories
                ? CompositeSeriesSelection2.Create(resultSeriesKeys.Select(x => new ScatterSeriesSelection(x)).Cast<ISeriesSelection>().ToImmutableArray())
                : new ScatterSeriesSelection(infos.First().Key);
        }

        if (infos.All(x => x.AllCategories))
            return CompositeSeriesSelection2.Create([..resultSeriesKeys.Select(x => new ScatterSeriesSelection(x))]);
        return CompositeSeriesSelection2.Create([
            ..infos.Select(x => x.Key).Select(x => new ScatterSeriesSelection(x)),
        ]);
    }
}
