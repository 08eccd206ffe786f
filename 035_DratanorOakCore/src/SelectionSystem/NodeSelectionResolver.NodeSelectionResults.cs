/*
 * Decides whether one node in a syntax tree, reached through an ISyntaxNodePath, is drawn as
 * selected for a given page-object selection result. The public IsNodeSelected runs its checks in
 * a fixed order: table cell hits first, then a blanket refusal for graphics labels, then direct
 * node-path matches, then modifier ownership, and finally a type switch on the node's annotation
 * that forwards to a private overload for that annotation kind. Each overload narrows the
 * selection to the shape it understands (plot, Gantt, agenda, chart or table selection) and
 * returns false for any other kind. Composite selections recurse over their parts with Any, so a
 * node is selected when any part matches. All methods are static and read only their arguments and
 * the node path.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;
using Grunt.Chromatics;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.SelectionSystem;

/// <summary>
/// Holds no state, so its methods can be called in any order and from any caller without setup.
/// </summary>
public static class NodeSelectionResolver
{
    /// <summary>
    /// Returns true when the node at path.Current should be shown as selected. The early returns
    /// set precedence: a table cell answer is final, graphics labels are always refused, and a
    /// direct node or modifier match wins before any annotation-specific rule gets a say.
    /// </summary>
    public static bool IsNodeSelected(IPageObjectSelectionResult selectionResult, ISyntaxNodePath path)
    {
        // Both conditions must hold. A cell annotation under a non-table result falls through the
        // later checks and reaches the CellSyntaxAnnotation case of the switch, which tests Gantt
        // activities and columns instead of the selection table.
        if (path.Current.Annotation is CellSyntaxAnnotation {ColumnIndex: var colIndex, RowIndex: var rowIndex} &&
            selectionResult is TableObjectSelectionResult tableSelectionResult)
        {
            // The table alone decides cells, by column and row index, so the node-path and
            // modifier checks below never see table cells.
            return tableSelectionResult.SelectionTable.IsCellSelected(colIndex, rowIndex);
        }

        // From here on the checks work on the page object selection; only the two auxiliary
        // branches still take the full result, because they need its plot definition.
        var selection = selectionResult.PageObjectSelection;
        
        // we do not select graphics labels, they are drawn as part of the graphics of the selected parent
        if (path.Current.Annotation is GraphicsLabelAnnotation)
        {
            // Placed before the node-path and modifier checks, so neither of them can select a
            // graphics label.
            return false;
        }
        
        
        // If the selection selects a portion of the table directly, we check against the selection for the selected node
        if(IsNodeSelectedByNodeSelection(selection, path))
        {
            // A node picked by its path is selected even when its annotation case further down
            // would reject the selection.
            return true;
        }
        
        // If the selection selects a portion of the table indirectly through a modifier/operation, then we select the node
        // that corresponds to that modifier
        if(IsNodeSelectedByModifier(selection, path))
        {
            // A modifier match short-circuits the annotation switch in the same way.
            return true;
        }
        
        
        // Only the first matching pattern applies, so an annotation that matches several of these
        // types is judged by the earliest one listed. Annotation kinds missing from the list are
        // never selected.
        return path.Current.Annotation switch
        {
            IPlotSeriesAnnotation plotSeries => IsNodeSelected(selection, path, plotSeries),
            IAuxiliarySyntaxAnnotation auxiliary => IsNodeSelectedAuxiliary(selectionResult, selection, path, auxiliary),
            IAuxiliaryShapeSyntaxAnnotation auxiliaryShape => IsNodeSelectedAuxiliaryShapeAnnotation(selectionResult, selection, path, auxiliaryShape),
            DumbbellConnectorAnnotation dca => IsNodeSelected(selection, path, dca),
            WaterfallConnectorAnnotation wca => IsNodeSelected(selection, path, wca),
            AxisBreakAnnotation aba => IsNodeSelected(selection, path, aba),
            ClippingAxisSyntaxAnnotation cls => IsNodeSelected(selection, path, cls),
            AuxiliaryLabelAnnotation ala => IsNodeSelected(selection, path, ala),
            ValueAxisAnnotation va => IsNodeSelected(selection, path, va),
            CategoryAxisAnnotation cva => IsNodeSelected(selection, path, cva),
            TotalLabelSyntaxAnnotation tla => IsNodeSelected(selection, path, tla),
            SeriesLabelAnnotation sla => IsNodeSelected(selection, path, sla),
            CategoryLabelAnnotation cla => IsNodeSelected(selection, path, cla),
            ValueAxisLabelAnnotation vla => IsNodeSelected(selection, path, vla),
            AxisTitleLabelAnnotation atla => IsNodeSelected(selection, path, atla),
            GridlineAnnotation gla => IsNodeSelected(selection, path, gla),
            OrigoLineAnnotation ola => IsNodeSelected(selection, path, ola),
            LegendSeriesAnnotation ls => IsNodeSelected(selection, path, ls),
            PlotMarkerGraphicsAnnotation pma => IsNodeSelected(selection, path, pma),
            ScatterDataPointAnnotation sdha => IsNodeSelected(selection, path, sdha),
            GanttProcessAnnotation gpa => IsNodeSelected(selection, path, gpa),
            GanttBarAnnotation gba => IsNodeSelected(selection, path, gba),
            GanttBarLabelAnnotation gbla => IsNodeSelected(selection, path, gbla),
            CellSyntaxAnnotation ca => IsNodeSelected(selection, path, ca),
            DateAxisAnnotation da => IsNodeSelected(selection, path, da),
            GanttMilestoneAnnotation ma => IsNodeSelected(selection, path, ma),
            GanttProcessLabelAnnotation gpla => IsNodeSelected(selection, path, gpla),
            GanttMilestoneLabelAnnotation gmla => IsNodeSelected(selection, path, gmla),
            GanttBracketAnnotation gba => IsNodeSelected(selection, path, gba),
            GanttBracketShadeAnnotation gbsa => IsNodeSelected(selection, path, gbsa),
            GanttBracketLabelAnnotation gblsa => IsNodeSelected(selection, path, gblsa),
            AgendaChapterAnnotation aca => IsNodeSelected(selection, path, aca),
            AgendaColumnAnnotation acola => IsNodeSelected(selection, path, acola),
            AgendaLevelChapterGraphicsAnnotation alcga => IsNodeSelected(selection, path, alcga),
            AgendaPageNumberChapterAnnotation apnja => IsNodeSelected(selection, path, apnja),
            _ => false
        };
    }

    /// <summary>
    /// Applies three rules in order. An active chapter is selected when the selection contains the
    /// active chapter; an inactive chapter is selected when the selection has no keys; otherwise
    /// the chapter's key must be among the keys. For example, with Keys {A, B} and ContainsActive
    /// false, an active chapter keyed C is rejected, while an inactive chapter keyed C would be
    /// selected only if Keys were empty.
    /// </summary>
    private static bool IsAgendaChapterSelected(AgendaChaptersSelection selection, AgendaChapterAnnotation annotation)
    {
        // Content may be referenced by level and then select based on chapter level, and then if a key matches that level
        // it should be selected even if AgendaChapterLevelSelection is active.
        // This scales down so that if another agendamodifier is applied that is more specific then that also gets
        // applied. i.e content referenced with a level of 0 is restricted to only chapters of this level unless
        // another modifier type that is more restrictive is applied in addition.
        if (selection.ContainsActive && annotation.IsActive)
        {
            return true;
        }

        // If empty and inactive it should always select
        if (selection.Keys.IsEmpty && !annotation.IsActive)
        {
            return true;
        }
        
        return selection.Keys.Contains(annotation.AgendaChapterKey);
    }
    
    /// <summary>
    /// Chooses the rule by selection kind. A level selection compares its ChapterLevel with
    /// annotation.ChapterIndex.Level, so level 0 picks every chapter whose index has level 0. An
    /// unknown kind selects nothing.
    /// </summary>
    private static bool IsAgendaChapterSelected(IAgendaChapterSelection chapterSelection, AgendaChapterAnnotation annotation) =>
        chapterSelection switch
        {
            AgendaSingleChapterSelection single => single.Key == annotation.AgendaChapterKey,
            AgendaChaptersSelection multi => IsAgendaChapterSelected(multi, annotation),
            AgendaActiveChapterSelection => annotation.IsActive,
            AgendaAllInactiveChapterSelection => !annotation.IsActive,
            AgendaAllChaptersSelection => true,
            AgendaChapterLevelSelection levelSelection => levelSelection.ChapterLevel == annotation.ChapterIndex.Level,
            _ => false
        };

    /// <summary>
    /// Matches a category label against the plot's or Gantt chart's label selection, recursing
    /// through composites with the same label and path.
    /// </summary>
    private static bool IsCategoryLabelNodeSelected(ILabelSelection labelSelection,
        CategoryLabelAnnotation categoryLabel, ISyntaxNodePath path)
    {
        switch (labelSelection)
        {
            case CategoryLabelSelection cls:
                // The label's category comes from the path, not the annotation; a label with no
                // plot category above it is never selected by a single-category selection.
                return path.GetPlotCategoryKey() is {} categoryKey ? categoryKey == cls.CategoryKey : false;
            case CategoryLevelLabelSelection clls:
                return categoryLabel.Level.Equals(clls.Level);
            case PlotCategoryLabelSelection pcls:
                // A plot-wide category label selection selects every category label without
                // further checks.
                return true;
            case CompositeLabelSelection cls:
                return cls.Selections.Any(x => IsCategoryLabelNodeSelected(x, categoryLabel, path));
            case GanttAxisLabelSelection glas:
                // Gantt axis labels match on granularity: the selection's level must equal the
                // label's Level.
                return glas.GranularityLevel.Equals(categoryLabel.Level);
            default:
                return false;
        }
    }

    /// <summary>
    /// Selections that are not plot selections never select series or total labels. Plot selections
    /// pass their definition key and label selection on to the overload below.
    /// </summary>
    private static bool IsLabelNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path)
    {
        if (selection is not IPlotObjectSelection plotSelection)
        {
            return false;
        }
        
        return IsLabelNodeSelected(plotSelection.PlotSelection.PlotDefinitionKey, plotSelection.PlotSelection.LabelSelection, path);
    }

    /// <summary>
    /// Each case is guarded by the node's annotation type, so a selection naming total labels
    /// cannot select a series label and the reverse. When no case matches, control reaches the
    /// final return false.
    /// </summary>
    private static bool IsLabelNodeSelected(PlotDefinitionKey plotDefinitionKey, ILabelSelection labelSelection,
        ISyntaxNodePath path)
    {
        switch (labelSelection)
        {
            case AllTotalLabelsSelection _ when path.Current.Annotation is TotalLabelSyntaxAnnotation:
                return true;
            case TotalLabelSelection tls when path.Current.Annotation is TotalLabelSyntaxAnnotation tL:
                // A total label needs both its label type and the category found above it on the
                // path to match; without a category key it is rejected.
                return path.GetPlotCategoryKey() is {} categoryKey
                    ? tL.Type == tls.Type && categoryKey == tls.CategoryKey
                    : false;
            case PlotLabelSelection when path.Current.Annotation is SeriesLabelAnnotation:
                // Selects series labels only when the closest plot annotation on the path is owned
                // by the plot definition named in the selection.
                return path.GetClosestAnnotationOfType<IPlotSyntaxAnnotation>()?.Owner.PlotDefinitionKey ==
                       plotDefinitionKey;
            case SeriesLabelOfTypeSelection slots when path.Current.Annotation is SeriesLabelAnnotation sl:
                return sl.Type == slots.Type;
            case SeriesLabelSelection sls when path.Current.Annotation is SeriesLabelAnnotation sl:
                // Both the series key, taken from the closest series annotation above the label,
                // and the label type must match.
                return path.GetClosestAnnotationOfType<IPlotSeriesAnnotation>()?.Key == sls.SeriesKey &&
                       sl.Type == sls.Type;
            // Happens for spider chart. Data point labels do not know what series key they correspond to
            case ScatterDataPointLabelSelection sdpls when path.Current.Annotation is SeriesLabelAnnotation:
                // Compares the data point key of the closest scatter data point above the label,
                // since the label itself does not carry a series key.
                return path.GetClosestAnnotationOfType<ScatterDataPointAnnotation>()?.DataPointKey == sdpls.DataPointKey;
            case DataPointLabelSelection dpls when path.Current.Annotation is SeriesLabelAnnotation sl:
                // The series annotation is looked up first, but its key is checked only once a
                // category key is found.
                var psa = path.GetClosestAnnotationOfType<IPlotSeriesAnnotation>();
                if (path.GetPlotCategoryKey() is {} dataPointCategoryKey)
                {
                    // All three must match: series key, category key and label type. For example,
                    // a selection for series S, category C and type T rejects a T label of series
                    // S in category D.
                    return psa?.Key == dpls.SeriesKey && dataPointCategoryKey == dpls.CategoryKey && sl.Type == dpls.Type;
                }
                // Without a category key the case leaves the switch and the method returns false.
                break;
            case CompositeLabelSelection cls:
                // The plot definition key passes unchanged into every part of the composite.
                return cls.Selections.Any(x => IsLabelNodeSelected(plotDefinitionKey, x, path));
        }

        return false;
    }
    
    /// <summary>
    /// Auxiliaries can be selected in two ways: through modifier auxiliary selections on a table
    /// selection, resolved against the plot definition, or through the plot selection's own
    /// auxiliary selections.
    /// </summary>
    private static bool IsNodeSelectedAuxiliary(IPageObjectSelectionResult result, IPageObjectSelection selection,
        ISyntaxNodePath path, IAuxiliarySyntaxAnnotation auxiliarySyntaxAnnotation)
    {
        var plotDefinition = result.PlotSelectionResult?.PlotDefinitionResult?.PlotDefinition;

        // Without a resolved plot definition no auxiliary is selected, not even by a plot
        // selection that names its key directly.
        if (plotDefinition is null)
        {
            return false;
        }
        
        if (selection is TableObjectSelection tableSelection)
        {
            // Each modifier selection can carry several auxiliary selections, and each resolves to
            // keys through the plot definition; any resolved key equal to the node's AuxiliaryKey
            // selects it.
            if (tableSelection.ModifierSelections
                .SelectMany(x => x.ModifierAuxiliarySelections)
                .SelectMany(x => x.ResolveAuxiliaryKeys(plotDefinition))
                .Any(x => x == auxiliarySyntaxAnnotation.AuxiliaryKey))
            {
                return true;
            }

        }

        // A table selection with no modifier match is still tried against the plot auxiliary
        // selections below if it is also a plot object selection.
        if (selection is not IPlotObjectSelection plotObjectSelection)
        {
            return false;
        }
        
        // Hands the plot's auxiliary selection to the overload that matches keys, connectors,
        // types and composites.
        return IsNodeSelected(selection, path, auxiliarySyntaxAnnotation,
            plotObjectSelection.PlotSelection.AuxiliarySelections);
    }
    
    /// <summary>
    /// Like the auxiliary check, this requires a resolved plot definition and a plot selection, but
    /// it has no table-selection route.
    /// </summary>
    private static bool IsNodeSelectedAuxiliaryShapeAnnotation(IPageObjectSelectionResult result, IPageObjectSelection selection,
        ISyntaxNodePath path, IAuxiliaryShapeSyntaxAnnotation auxShapeSyntaxAnnotation)
    {
        var plotDefinition = result.PlotSelectionResult?.PlotDefinitionResult?.PlotDefinition;

        if (plotDefinition is null)
        {
            return false;
        }
        
        if (selection is not IPlotObjectSelection plotObjectSelection)
        {
            return false;
        }

        // Matching is done purely on the shape selection against the annotation's key and shape
        // type.
        return IsNodeSelectedAuxiliaryShapeSelection(plotDefinition, selection, path, auxShapeSyntaxAnnotation, 
            plotObjectSelection.PlotSelection.AuxiliaryShapeSelection);
    }
    
    
    private static bool IsNodeSelectedAuxiliaryShapeSelection(IPlotDefinition plotDefinition, IPageObjectSelection selection,
        ISyntaxNodePath path, IAuxiliaryShapeSyntaxAnnotation auxShapeAnnotation, IAuxiliaryShapeSelection auxShapeSelection)
    {
        // A connected selection matches its main key or any of its connected keys. Type selections
        // compare ShapeType, and composites recurse over their parts.
        return auxShapeSelection switch
        {
            SingleAuxiliaryShapeSelection single => auxShapeAnnotation.Key == single.Key,
            MultiAuxiliaryShapeSelection multi => multi.Keys.Contains(auxShapeAnnotation.Key),
            ConnectedAuxiliaryShapeSelection connected => connected.Key == auxShapeAnnotation.Key ||
                                                          connected.ConnectedKeys.Contains(auxShapeAnnotation.Key),
            CompositeAuxiliaryShapeSelection composite => composite.Selections.Any(x =>
                IsNodeSelectedAuxiliaryShapeSelection(plotDefinition, selection, path, auxShapeAnnotation, x)),
            AllAuxiliaryShapesOfTypeSelection allOfType => auxShapeAnnotation.ShapeType == allOfType.Type,
            AllAuxiliaryShapesSelection allShapes => true,
            _ => false
        };
    }

    /// <summary>
    /// Only table selections with at least one node selection qualify; a path matches when
    /// NodePathIsSame holds for any stored node path.
    /// </summary>
    private static bool IsNodeSelectedByNodeSelection(IPageObjectSelection selection, ISyntaxNodePath path)
    {
        return selection is TableObjectSelection {NodeSelections.IsEmpty: false} tableSelection &&
               tableSelection.NodeSelections.Any(x => path.NodePathIsSame(x.NodePath));
    }
    
    /// <summary>
    /// Selects a node when a modifier selection refers to the modifier that produced it. Only
    /// modifiable selections take part; every other selection returns false here.
    /// </summary>
    private static bool IsNodeSelectedByModifier(IPageObjectSelection selection, ISyntaxNodePath path)
    {
        if (selection is IModifiablePageObjectSelection modifiableSelection)
        {
            // The producer tells which modifier, if any, created this node.
            var producerInNode = path.Current.Annotation.Producer;
            
            // This checks the annotation producer to see if the modifier selection applies to the node
            // For example, grid lines shouldn't take into account selections of the plot modifiers
            if (producerInNode is ModifierContextOwner owner) 
            {
                // For a selectable annotation the result is true exactly when at least one
                // modifier selection carries the owner's modifier key.
                if (path.Current.Annotation is ISelectableAnnotation)
                {
                    
                    var newSels = modifiableSelection.ModifierSelections.Where(x => x.ModifierKey == owner.ModifierKey).ToImmutableArray();
                    
                    if (newSels.IsEmpty)
                    {
                        return false;
                    }
                    return true;
                }

                // Non-selectable nodes owned by a modifier use the same key test.
                return modifiableSelection.ModifierSelections
                    .Any(x => x.ModifierKey == owner.ModifierKey);
            }

            // A node produced by a plot definition nested in a modifier is selected by that
            // modifier only when it is a series annotation; other such nodes fall through to false
            // here and are left to the annotation switch.
            if (path.Current.Annotation.Producer is PlotDefinitionProducer {Parent: ModifierContextOwner mco} pdp)
            {
                if (modifiableSelection.ModifierSelections
                        .Any(x => x.ModifierKey == mco.ModifierKey) &&
                    path.Current.Annotation is IPlotSeriesAnnotation)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Legend entries follow only a single-series selection; multi-series, composite or segment
    /// selections never select them.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        LegendSeriesAnnotation legendSeries)
    {
        if (selection is not IPlotObjectSelection plotSelection)
        {
            return false;
        }

        return plotSelection.PlotSelection.SeriesSelection is SingleSeriesSelection singleSeries 
                ? legendSeries.SeriesKey == singleSeries.SeriesKey 
                : false;
    }
    
    /// <summary>
    /// The origo line is selected when the gridline selection is an origo line selection with the
    /// same direction.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        OrigoLineAnnotation s)
    {
        if (selection is not IPlotObjectSelection plotSelection)
        {
            return false;
        }

        return plotSelection.PlotSelection.GridlineSelection is PlotOrigolineSelection pos
            ? pos.Direction == s.Direction
            : false;
    }

    /// <summary>
    /// The annotation argument is only used to choose this overload; the details are read from
    /// path.Current inside IsLabelNodeSelected.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        SeriesLabelAnnotation s)
    {
        return IsLabelNodeSelected(selection, path);
    }

    
    /// <summary>
    /// As with series labels, the total label annotation is read again from path.Current by the
    /// shared label check.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        TotalLabelSyntaxAnnotation s)
    {
        return IsLabelNodeSelected(selection, path);
    }
    
    /// <summary>
    /// A value axis is selected by a single value axis selection with its key, found either among a
    /// table selection's modifier plot selections or in a plot selection.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        ValueAxisAnnotation valueAxisAnnotation)
    {
        // The idea is to select value axis and its label if we get a selection for just that axis, or any chart
        // modifier selection, but not if we are making a selection for something on that axis,
        // which might be an auxiliary for that axis, on plot data points


        if (selection is TableObjectSelection tableObjectSelection)
        {
            // Skips modifier selections without a plot selection and plot selections without a
            // value axis selection; any remaining single-axis selection whose key matches selects
            // the axis.
            if (tableObjectSelection.ModifierSelections.Select(x => x.PlotSelection)
                .ExceptNulls()
                .Select(x => x.ValueAxisSelection)
                .ExceptNulls()
                .OfType<SingleValueAxisSelection>()
                .Any(x => x.ValueAxisKey == valueAxisAnnotation.ValueAxisKey))
            {
                return true;
            }
        }
        
        // A table selection with no modifier match still gets the plot check below when it is also
        // a plot selection.
        if (selection is not IPlotObjectSelection plotSelection)
        {
            return false;
        }
        
        return plotSelection.PlotSelection.ValueAxisSelection is SingleValueAxisSelection singleValAxSel 
            ? singleValAxSel.ValueAxisKey == valueAxisAnnotation.ValueAxisKey 
            : false;
    }

    /// <summary>
    /// Value axis labels are selected only by a value axis label selection for the same axis key.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        ValueAxisLabelAnnotation valueAxisLabel)
    {
        if (selection is not IPlotObjectSelection plotSelection)
        {
            return false;
        }

        return plotSelection.PlotSelection.LabelSelection is ValueAxisLabelSelection sva
            && valueAxisLabel.ValueAxisKey == sva.ValueAxisKey;
    }

    /// <summary>
    /// Auxiliary labels are judged by the plot's label selection through the overload below.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        AuxiliaryLabelAnnotation s)
    {
        if (selection is not IPlotObjectSelection plotSelection)
        {
            return false;
        }

        return IsNodeSelected(plotSelection.PlotSelection.LabelSelection, path, s);
    }
    
    /// <summary>
    /// The label is tied to its auxiliary through the closest auxiliary annotation above it on the
    /// path. A selection of all auxiliary labels selects any label that has such an ancestor, and a
    /// label with none is rejected.
    /// </summary>
    private static bool IsNodeSelected(ILabelSelection plotLabelSelection, ISyntaxNodePath path,
        AuxiliaryLabelAnnotation s)
    {
        return plotLabelSelection switch
        {
            AuxiliaryLabelSelection als => path.GetClosestAnnotationOfType<IAuxiliarySyntaxAnnotation>()?.AuxiliaryKey == als.Key,
            AllAuxiliaryLabelsOfTypeSelection allOfType => path.GetClosestAnnotationOfType<IAuxiliarySyntaxAnnotation>()?.AuxiliaryType == allOfType.AuxiliaryType,
            AllAuxiliaryLabelsSelection all => path.GetClosestAnnotationOfType<IAuxiliarySyntaxAnnotation>() is not null, 
            CompositeLabelSelection composite => composite.Selections.Any(x=> IsNodeSelected(x, path, s)),
            _ => false
        };
    }

    /// <summary>
    /// Only agenda selections whose sub-selection is a chapter selection can select chapters; every
    /// other selection returns false.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        AgendaChapterAnnotation annotation)
    {
        if (selection is not AgendaPageObjectSelection {SubSelection: IAgendaChapterSelection cs})
            return false;

        return IsAgendaChapterSelected(cs, annotation);
    }
    
    /// <summary>
    /// Column cells are selected only when the column has standalone scope, the column key is
    /// selected, and the enclosing chapter passes the column selection's own chapter filter.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        AgendaColumnAnnotation annotation)
    {
        if (!(annotation.SelectionScope == SelectionScope.Standalone && selection is AgendaPageObjectSelection jxs))
        {
            // only restrict column selections by selection scope
            // otherwise it should drilldown through
            return false;
        }

        // The chapter filter needs the chapter the column sits in, found as the closest chapter
        // annotation on the path.
        var chapterAnnotation = path.GetClosestAnnotationOfType<AgendaChapterAnnotation>();

        if (chapterAnnotation is null)
        {
            return false;
        }

        // All three conditions must hold. For example, a selection of column K restricted to
        // active chapters rejects column K inside an inactive chapter.
        return jxs.SubSelection is AgendaColumnSelection cs
               && cs.SelectedKeys.Any(x => x == annotation.ColumnKey)
               && IsAgendaChapterSelected(cs.Chapters, chapterAnnotation);
    }
    
    /// <summary>
    /// Level graphics are judged as their enclosing column, so they are selected exactly when that
    /// column is; with no column above them they are never selected.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        AgendaLevelChapterGraphicsAnnotation a)
    {
        if (path.GetClosest<AgendaColumnAnnotation>() is not { } chapterPath)
        {
            return false;
        }

        // Passes the column's own path, so the column check looks up its chapter from the column's
        // position.
        return IsNodeSelected(selection, chapterPath, chapterPath.Annotation);
    }
    
    /// <summary>
    /// Page-number nodes are judged the same way as level graphics, through their enclosing column.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        AgendaPageNumberChapterAnnotation a)
    {
        if (path.GetClosest<AgendaColumnAnnotation>() is not { } chapterPath)
        {
            return false;
        }

        return IsNodeSelected(selection, chapterPath, chapterPath.Annotation);
    }

    /// <summary>
    /// Only chart object selections with an axis break selection qualify, and both the value axis
    /// key and the break key must match.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        AxisBreakAnnotation a)
    {
        var cos = selection as ChartObjectSelection;
        return cos is not null &&
               cos.PlotSelection.AxisBreakSelection is not null &&
               (cos.PlotSelection.AxisBreakSelection.ValueAxisKey == a.ValueAxisKey &&
                cos.PlotSelection.AxisBreakSelection.AxisBreakKey == a.AxisBreakKey);
    }

    /// <summary>
    /// A clipping line node matches a clipping line selection for the same value axis key.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        ClippingAxisSyntaxAnnotation a)
    {
        if (selection is not IPlotObjectSelection plotSelection)
        {
            return false;
        }

        return plotSelection.PlotSelection.ClippingLineSelection is ClippingLineSelection cps
               && a.ValueAxisKey == cps.ValueAxisKey;
    }

    /// <summary>
    /// Axis titles are matched by where they sit on the path: a category axis title selection
    /// selects any title under a category axis, while a value axis title selection also requires
    /// the enclosing value axis key to match.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        AxisTitleLabelAnnotation s)
    {
        if (selection is not IPlotObjectSelection plotSelection)
        {
            return false;
        }

        switch (plotSelection.PlotSelection.LabelSelection)
        {
            case CategoryAxisTitleSelection:
                return path.GetClosest<CategoryAxisAnnotation>() is not null;
            case ValueAxisTitleSelection vats:
                var valueAxisKey = path.GetClosest<ValueAxisAnnotation>()?.Pipe(x => x.Annotation.ValueAxisKey);
                // A title outside any value axis has a null key and is rejected.
                return valueAxisKey is null ? false : valueAxisKey == vats.ValueAxisKey;
        }

        return false;
    }

    /// <summary>
    /// Selection is a single flag on the plot selection, so when it is set every category axis node
    /// in a plot selection is selected.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        CategoryAxisAnnotation s)
    {
        if (selection is not IPlotObjectSelection plotSelection)
        {
            return false;
        }

        return plotSelection.PlotSelection.CategoryAxisSelected;
    }

    /// <summary>
    /// Gantt selections are tested first and use their own label selection; other plot selections
    /// use the plot's label selection.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        CategoryLabelAnnotation categoryLabel)
    {
        var plotSelection = selection switch
        {
            GanttObjectSelection gos => gos.LabelSelection,
            IPlotObjectSelection plot => plot.PlotSelection.LabelSelection,
            _ => null
        };

        if (plotSelection is null)
        {
            return false;
        }
        
        return IsCategoryLabelNodeSelected(plotSelection, categoryLabel, path);
    }

    /// <summary>
    /// Either key is enough. For example, a selection holding only activity R selects every cell in
    /// row R, whatever its column.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        CellSyntaxAnnotation annotation)
    {
        if (selection is not GanttObjectSelection gos)
        {
            return false;
        }
        
        return gos.Activities.Any(x => x.Key == annotation.StructureKey.RowKey) ||
               gos.Columns.Any(x => x.Key == annotation.StructureKey.ColumnKey);
    }

    /// <summary>
    /// The date axis follows a single flag on the Gantt selection.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        DateAxisAnnotation a)
    {
        if (selection is not GanttObjectSelection gos)
        {
            return false;
        }

        return gos.AxisSelected;
    }
    
    /// <summary>
    /// Dumbbell connectors are matched by the category found above them on the path; a connector
    /// with no category is selected only by the select-all variant.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        DumbbellConnectorAnnotation s)
    {
        
        if (selection is not IPlotObjectSelection plotSelection)
        {
            return false;
        }

        var ancestorCategory = path.GetPlotCategoryKey();
        
        // A composite matches when any of its parts names the connector's category.
        return plotSelection.PlotSelection.DumbbellConnectorSelection switch
        {
            DumbbellConnectorSelection dcs => ancestorCategory is { } value && dcs.CategoryKey == value,
            AllDumbbellConnectorSelection dcs => true,
            CompositeDumbbellConnectorSelection composite
                => ancestorCategory is { } value && composite.Selections.Select(x => x.CategoryKey).Contains(value),
            _ => false
        };
    }
    
    /// <summary>
    /// Bars are matched by their own key against the selected bars.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        GanttBarAnnotation a)
    {
        if (selection is not GanttObjectSelection gos)
        {
            return false;
        }

        return gos.Bars.Any(x => x.Key == a.Key);
    }
    
    /// <summary>
    /// A bar label takes the key of the closest bar above it, so it is selected only when the label
    /// selection names that bar.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        GanttBarLabelAnnotation a)
    {
        if (selection is not GanttObjectSelection gos)
        {
            return false;
        }

        if (path.GetClosestAnnotationOfType<GanttBarAnnotation>() is not { } bar)
        {
            return false;
        }

        return gos.LabelSelection is GanttBarLabelSelection lbs && lbs.Key == bar.Key;
    }
    
    /// <summary>
    /// Brackets are matched by bracket key against the selected brackets.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        GanttBracketAnnotation a)
    {
        if (selection is not GanttObjectSelection gos)
        {
            return false;
        }

        return gos.Brackets.Any(x => x.Key == a.BracketKey);
    }
    
    /// <summary>
    /// A bracket label is selected when the label selection names the bracket it sits under.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        GanttBracketLabelAnnotation a)
    {
        if (selection is not GanttObjectSelection gos)
        {
            return false;
        }

        if (path.GetClosestAnnotationOfType<GanttBracketAnnotation>() is not { } bracket)
        {
            return false;
        }

        return gos.LabelSelection is GanttBracketLabelSelection lbs && lbs.BracketKey == bracket.BracketKey;
    }
    
    /// <summary>
    /// Shades are matched through the enclosing bracket's key, not a key of their own; a shade
    /// outside any bracket is never selected.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        GanttBracketShadeAnnotation a)
    {
        if (selection is not GanttObjectSelection gos)
        {
            return false;
        }

        if (path.GetClosestAnnotationOfType<GanttBracketAnnotation>() is not { } bracketAnnotation)
        {
            return false;
        }

        return gos.BracketShades.Any(x => x.Key == bracketAnnotation.BracketKey);
    }
    
    /// <summary>
    /// Milestones are matched by milestone key against the selected milestones.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        GanttMilestoneAnnotation a)
    {
        if (selection is not GanttObjectSelection gos)
        {
            return false;
        }

        return gos.Milestones.Any(x => x.Key == a.MilestoneKey);
    }
    
    /// <summary>
    /// A milestone label is selected when the label selection names its enclosing milestone.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        GanttMilestoneLabelAnnotation a)
    {
        if (selection is not GanttObjectSelection gos)
        {
            return false;
        }

        if (path.GetClosestAnnotationOfType<GanttMilestoneAnnotation>() is not { } milestone)
        {
            return false;
        }

        return gos.LabelSelection is GanttMilestoneLabelSelection lbs && lbs.MilestoneKey == milestone.MilestoneKey;
    }
    
    /// <summary>
    /// Processes are matched by key against the selected processes.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        GanttProcessAnnotation annotation)
    {
        if (selection is not GanttObjectSelection gos)
        {
            return false;
        }

        return gos.Processes.Any(x => x.Key == annotation.Key);
    }
    
    /// <summary>
    /// A process label is selected when the label selection names its enclosing process.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        GanttProcessLabelAnnotation a)
    {
        if (selection is not GanttObjectSelection gos)
        {
            return false;
        }

        if (path.GetClosestAnnotationOfType<GanttProcessAnnotation>() is not { } process)
        {
            return false;
        }

        return gos.LabelSelection is GanttProcessLabelSelection lps && lps.ProcessKey == process.Key;
    }

    /// <summary>
    /// Gridlines are selected by a gridline selection with the same chart direction; an origo line
    /// selection does not select them.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        GridlineAnnotation s)
    {
        if (selection is not IPlotObjectSelection plotSelection)
        {
            return false;
        }

        return plotSelection.PlotSelection.GridlineSelection is PlotGridlineSelection pgs
            ? s.ChartDirection == pgs.Direction
            : false;
    }

    /// <summary>
    /// Matches one auxiliary node against an auxiliary selection, recursing through composites.
    /// Connector cases apply only to connector annotations; other annotations fall through to false
    /// for them.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        IAuxiliarySyntaxAnnotation auxiliarySyntaxAnnotation,
        IAuxiliarySelection auxiliarySelection)
    {
        switch (auxiliarySelection)
        {
            case SingleAuxiliarySelection single:
                return auxiliarySyntaxAnnotation.AuxiliaryKey == single.Key;
            case MultiAuxiliarySelection multi:
                return multi.ModifierSelections.Any(x => x.Key == auxiliarySyntaxAnnotation.AuxiliaryKey);
            case ConnectorAuxiliarySelection conn when auxiliarySyntaxAnnotation is ConnectorAuxiliaryAnnotation cca:
                // A connector must match on its key and on both endpoints; a different pair of
                // endpoints under the same key is rejected.
                return conn.Key == cca.AuxiliaryKey && conn.FromKey == cca.FromKey && conn.ToKey == cca.ToKey;
            case MultiConnectorAuxiliarySelection multiconn
                when auxiliarySyntaxAnnotation is ConnectorAuxiliaryAnnotation cca:
                return multiconn.Keys.Any(x => x == cca.AuxiliaryKey) &&
                       multiconn.ConnectorSelections.Any(x => x.FromKey == cca.FromKey && x.ToKey == cca.ToKey);
            case CompositeAuxiliarySelecton composite:
                return composite.ModifierSelections.Any(x =>
                    IsNodeSelected(selection, path, auxiliarySyntaxAnnotation, x));
            case AllAuxiliariesOfTypeSelection allOfType:
                return auxiliarySyntaxAnnotation.AuxiliaryType == allOfType.AuxiliaryType;
            case AllAuxiliariesSelection allSelection:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Series nodes need a plot selection that has a series selection.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        IPlotSeriesAnnotation plotSeriesAnnotation)
    {
        if (selection is not IPlotObjectSelection plotSelection)
        {
            return false;
        }

        if (plotSelection.PlotSelection.SeriesSelection is null)
        {
            // NOTE: this should be an exceptional case as this would be an objectselection without series selection
            // and as such don't produce a series node.
            return false;
        }
        
        // Series selection always has a plotkind. However the nodes are not always plot definitions
        // So if the node is a plotdefinition we need to ensure that we do not select nodes that are
        // plot definiton dependent but not from the plotdefinition in the selection
        if(plotSeriesAnnotation.Producer is PlotDefinitionProducer psdp &&
           plotSelection.PlotSelection.PlotDefinitionKey != psdp.PlotDefinitionKey)
        {
            return false;
        }

        // Past the plot-definition guard, the series selection alone decides.
        return IsSeriesNodeSelected(plotSelection.PlotSelection.SeriesSelection, plotSeriesAnnotation, path);
    }
    
    /// <summary>
    /// A marker is judged as the closest series above it, so it follows that series' selection and
    /// is rejected when there is none.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        PlotMarkerGraphicsAnnotation s)
    {
        // series-dependent legend graphics should be selected by a series selection
        if (path.GetClosest<IPlotSeriesAnnotation>() is not { } pathClosestSeries)
        {
            return false;
        }
        
        return IsNodeSelected(selection, pathClosestSeries, pathClosestSeries.Annotation);
    }

    /// <summary>
    /// Scatter points need a plot selection with a series selection, then use the scatter-specific
    /// overload of IsSeriesNodeSelected.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        ScatterDataPointAnnotation scatterDataPointAnnotation)
    {
        if (selection is not IPlotObjectSelection plotSelection)
        {
            return false;
        }

        if (plotSelection.PlotSelection.SeriesSelection is null)
        {
            // NOTE: Since we can select a scatter data point individually we need to handle every case.
            // Note that we also need to handle when we have no series selection at all
            return false;
        }

        return IsSeriesNodeSelected(plotSelection.PlotSelection.SeriesSelection, scatterDataPointAnnotation,
            path);
    }

    /// <summary>
    /// Waterfall connectors are matched by definition equality against the selected definitions, or
    /// all at once by the select-all variant.
    /// </summary>
    private static bool IsNodeSelected(IPageObjectSelection selection, ISyntaxNodePath path,
        WaterfallConnectorAnnotation annotation)
    {
        if (selection is not IPlotObjectSelection plotSelection)
        {
            return false;
        }
        
        return plotSelection.PlotSelection.WaterfallConnectorSelection switch
        {
            AllWaterfallConnectorsSelection _ => true,
            WaterfallConnectorSelection wcs => wcs.Definitions.Any(d => d.Equals(annotation.Definition)),
            _ => false
        };
    }

    /// <remarks>
    ///  The plot series annotation is not the original plot series annotation but one that has been modified checking
    /// visibility, styles.
    /// 
    /// </remarks>
    private static bool IsSeriesNodeSelected(ISeriesSelection seriesSelection, IPlotSeriesAnnotation plotSeriesAnnotation, ISyntaxNodePath path)
    {
        // A segment selection also needs the node's category from the path; for example, series S
        // with category C rejects series S in category D. Plot kind selections compare the kind of
        // the closest plot annotation, and both composite kinds recurse.
        return seriesSelection switch
        {
            SingleSeriesSelection single => plotSeriesAnnotation.Key == single.SeriesKey,
            MultiSeriesSelection multi => multi.Selections.Contains(plotSeriesAnnotation.Key),
            SeriesSegmentSelection segment => path.GetPlotCategoryKey() is {} categoryKey &&
                                               plotSeriesAnnotation.Key == segment.SeriesKey &&
                                               categoryKey == segment.CategoryKey,
            PlotKindSeriesSelection sps => path.GetClosestAnnotationOfType<IPlotSyntaxAnnotation>()?.PlotKind == sps.PlotKind,
            CompositeSeriesSelection composite => composite.Selections
                .Any(x => IsSeriesNodeSelected(x, plotSeriesAnnotation, path)),
            CompositeSeriesSelection2 composite => composite.Selections
                .Any(x => IsSeriesNodeSelected(x, plotSeriesAnnotation, path)),
            _ => false,
        };
    }

    /// <remarks>
    /// There are multiple ways of selecting a scatter point, which is a weird edge case.
    /// However to select a scatter plot point the series needs to be selected in some way. Then we also need to check
    /// that the series selection is not a series segment selection, in which case the scatter points should not be selected. 
    /// </remarks>
    private static bool IsSeriesNodeSelected(ISeriesSelection seriesSelection, ScatterDataPointAnnotation annotation,
        ISyntaxNodePath path)
    {
        // Scatter points are matched through the closest series annotation above them; a point
        // with no series above it is never selected.
        if (path.GetClosestAnnotationOfType<IPlotSeriesAnnotation>() is not { } pathClosestSeriesAnnotation)
        {
            return false;
        }

        // Single, multi and scatter series selections select every point of the series, while a
        // data point selection also needs the point key to match.
        return seriesSelection switch
        {
            SingleSeriesSelection single => pathClosestSeriesAnnotation.Key == single.SeriesKey,
            MultiSeriesSelection multi => multi.Selections.Contains(pathClosestSeriesAnnotation.Key),
            ScatterSeriesSelection scatter => pathClosestSeriesAnnotation.Key == scatter.SeriesKey,
            ScatterDataPointSelection sdps => pathClosestSeriesAnnotation.Key == sdps.SeriesKey &&
                                               annotation.DataPointKey == sdps.DataPointKey,
            CompositeSeriesSelection2 composite => composite.Selections.Any(x => IsSeriesNodeSelected(x, annotation, path)),
            SeriesSegmentSelection _ => false, // Should not select scatter points in segments.
            PlotKindSeriesSelection sps => path.GetClosestAnnotationOfType<IPlotSyntaxAnnotation>()?.PlotKind ==
                                           sps.PlotKind,
            CompositeSeriesSelection composite => composite.Selections.Any(x =>
                IsSeriesNodeSelected(x, annotation, path)),
            _ => false,
        };
    }
}
