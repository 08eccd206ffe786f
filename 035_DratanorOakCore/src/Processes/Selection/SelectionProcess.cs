/*
 * Resolves a page selection against computed project results. For each page object selection, the
 * result inspector finds that object's result, and the kind of result picks the Resolve method
 * that pairs the two. A selection whose object has no result is skipped. A selection whose kind
 * does not match its result, or whose result is an ErrorPageObjectResult, becomes an
 * ErrorPageObjectSelectionResult. Chart and table results also get a PlotSelectionResult when a
 * plot definition result is found, and tables additionally get a cell selection table and their
 * modifier selections filtered to modifiers that still exist.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes.Results;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.SyntaxStructure;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.Selection;

public class SelectionProcess : IProcess<SelectionProjectComposite, PageSelectionResult>
{
    private readonly IResultInspector _resultInspector;

    public SelectionProcess( IResultInspector resultInspector )
    {
        _resultInspector = resultInspector;
    }

    /// <summary>
    /// Walks backwards so that RemoveAt does not shift items not yet checked. Each RemoveAt returns
    /// a new immutable list, which leaves the caller's list untouched. For example, [A, B, C] with
    /// B missing becomes [A, C].
    /// </summary>
    private static ImmutableList<ModifierSelection> GetSelectionsForExistingModifiers( ModifierCollection existingModifierCollection, ImmutableList<ModifierSelection> selectedModifiers )
    {
        for ( var i = selectedModifiers.Count - 1; i >= 0; i-- )
        {
            if ( existingModifierCollection.GetModifier( selectedModifiers[i].ModifierKey ) == null )
            {
                selectedModifiers = selectedModifiers.RemoveAt( i );
            }
        }

        return selectedModifiers;
    }

    private IPageObjectSelectionResult ResolveAgendaObject( IPageObjectSelection pageObjectSelection, AgendaPageObjectResult result )
    {
        if ( pageObjectSelection is not AgendaPageObjectSelection agendaPageObjectSelection )
        {
            return new ErrorPageObjectSelectionResult( result, pageObjectSelection );
        }

        return new AgendaPageObjectSelectionResult( agendaPageObjectSelection, result );
    }

    private IPageObjectSelectionResult ResolveChartLegendObject( IPageObjectSelection pageObjectSelection, ChartLegendObjectResult legendObjectResult )
    {
        if ( pageObjectSelection is not ChartLegendObjectSelection )
        {
            return new ErrorPageObjectSelectionResult( legendObjectResult, pageObjectSelection );
        }

        // Starts from a default plot selection for the legend's plot key, which the selection's
        // own PlotSelection then replaces.
        var plotSelection = SelectionSystem.PlotSelection.Create( legendObjectResult.LegendObject.PlotKey );

        var selection = pageObjectSelection as ChartLegendObjectSelection;
        if ( selection != null )
        {
            plotSelection = selection.PlotSelection;
        }

        // Legend results carry no categories, no plot definition result and no category axis
        // configuration.
        var plotSelectionResult = PlotSelectionResult.Create( legendObjectResult.LegendObject.PlotKey, plotSelection, ImmutableArray<ChartCategoryDefinitionResult>.Empty, null, null );

        return new ChartLegendObjectSelectionResult( pageObjectSelection, legendObjectResult, plotSelectionResult );
    }

    private IPageObjectSelectionResult ResolveChartObject( IPageObjectSelection pageObjectSelection, ChartObjectResult chartObjectResult )
    {
        if ( pageObjectSelection is not ChartObjectSelection chartObjectSelection )
        {
            return new ErrorPageObjectSelectionResult( chartObjectResult, pageObjectSelection );
        }

        // Only the first plot definition result is used. If there is none, plotSelectionResult
        // stays null.
        var plotDefinitionResult = chartObjectResult.PlotDefinitions.FirstOrDefault();

        PlotSelectionResult? plotSelectionResult = null;

        if ( plotDefinitionResult != null )
        {
            // Looks for category axis nodes below the syntax tree's root. The configuration is
            // taken from the node ExclusiveOrDefault returns, and is null when it returns none.
            var categoryAxis = new SyntaxNodePath( chartObjectResult.Package.SyntaxTree.RootNode ).GetDescendents<SyntaxStructure.Annotations.CategoryAxisAnnotation>( -1 ).ExclusiveOrDefault();

            var configuration = (categoryAxis?.Current.Annotation as SyntaxStructure.Annotations.CategoryAxisAnnotation)?.CategoryAxisConfiguration;

            // Only visible categories are passed on to the plot selection result.
            plotSelectionResult = PlotSelectionResult.Create( chartObjectResult.Structure.PlotDefinition.Key, chartObjectSelection.PlotSelection, chartObjectResult.Structure.Categories.VisibleCategories().ToImmutableArray(), plotDefinitionResult, configuration );
        }

        return new ChartObjectSelectionResult( chartObjectSelection, chartObjectResult, plotSelectionResult );
    }

    private IPageObjectSelectionResult ResolveGanttObject( IPageObjectSelection pageObjectSelection, GanttObjectResult ganttObjectResult )
    {
        if ( pageObjectSelection is not GanttObjectSelection ganttSelection )
        {
            return new ErrorPageObjectSelectionResult( ganttObjectResult, pageObjectSelection );
        }

        return new GanttObjectSelectionResult( ganttSelection, ganttObjectResult );
    }

    private IPageObjectSelectionResult ResolveLegendObject( IPageObjectSelection pageObjectSelection, LegendObjectResult legendObjectResult )
    {
        if ( pageObjectSelection is not LegendObjectSelection )
        {
            return new ErrorPageObjectSelectionResult( legendObjectResult, pageObjectSelection );
        }

        return new LegendPageObjectSelectionResult( pageObjectSelection, legendObjectResult );
    }

    /// <summary>
    /// Dispatches on the result's runtime type. Any unlisted result type throws, so each new page
    /// object result kind needs its own case here.
    /// </summary>
    private IPageObjectSelectionResult ResolvePageObject( IPageObjectSelection pageObjectSelection, IPageObjectResult pageObjectResult )
    {
        return pageObjectResult switch
        {
            ErrorPageObjectResult => new ErrorPageObjectSelectionResult( pageObjectResult, pageObjectSelection ),
            TableObjectResult tableObjectResult => ResolveTableObject( pageObjectSelection, tableObjectResult ),
            LegendObjectResult legendObjectResult => ResolveLegendObject( pageObjectSelection, legendObjectResult ),
            ChartLegendObjectResult chartLegendObjectResult => ResolveChartLegendObject( pageObjectSelection, chartLegendObjectResult ),
            ChartObjectResult chartObjectResult => ResolveChartObject( pageObjectSelection, chartObjectResult ),
            GanttObjectResult ganttObjectResult => ResolveGanttObject(pageObjectSelection, ganttObjectResult),
            AgendaPageObjectResult agendaPageObjectResult => ResolveAgendaObject(pageObjectSelection, agendaPageObjectResult),
            _ => throw new NotSupportedException("Other pageObjects not supported for the time beeing")
        };
    }

    private IPageObjectSelectionResult ResolveTableObject( IPageObjectSelection pageObjectSelection, TableObjectResult tableObjectResult )
    {
        if ( pageObjectSelection is not TableObjectSelection tableObjectSelection )
        {
            return new ErrorPageObjectSelectionResult( tableObjectResult, pageObjectSelection );
        }

        // The keys are collected into hash sets for CellSelectionTable, so duplicate selections
        // collapse into one.
        var cellSelections = tableObjectSelection.CellSelections.Select( x => x.CellStructureKey ).ToImmutableHashSet();

        var columnSelections = tableObjectSelection.ColumnSelections.Select( x => x.StructureDimensionKey ).ToImmutableHashSet();

        var rowSelections = tableObjectSelection.RowSelections.Select( x => x.StructureDimensionKey ).ToImmutableHashSet();

        var cellSelectionTable = new CellSelectionTable( tableObjectResult.CellTableResult, cellSelections, columnSelections, rowSelections );

        // Drops selections of modifiers that the table's modifier collection no longer contains.
        var modifierSelectionResults = new ModifierSelectionResults( GetSelectionsForExistingModifiers( tableObjectResult.Modifiers, tableObjectSelection.ModifierSelections ) );

        // The plot definition result is matched by the key of the selection's own plot selection;
        // when none matches, no PlotSelectionResult is built.
        var plotDefinitionResult = tableObjectResult.PlotDefinitions.ExclusiveOrDefault( x => x.PlotDefinitionKey == tableObjectSelection.PlotSelection.PlotDefinitionKey );

        PlotSelectionResult? plotSelectionResult = null;

        if ( plotDefinitionResult != null )
        {
            plotSelectionResult = PlotSelectionResult.Create( tableObjectSelection.PlotSelection.PlotDefinitionKey, tableObjectSelection.PlotSelection, ImmutableArray<ChartCategoryDefinitionResult>.Empty, plotDefinitionResult, null );
        }

        return new TableObjectSelectionResult( tableObjectSelection.PageObjectKey, tableObjectSelection, tableObjectResult, cellSelectionTable, modifierSelectionResults, plotSelectionResult );
    }

    public PageSelectionResult Resolve( SelectionProjectComposite input )
    {
        var pageObjectSelectionResults = ImmutableArray.CreateBuilder<IPageObjectSelectionResult>();

        foreach ( var pageObjectSelection in input.Selection.PageObjectSelections )
        {
            var pageObjectResult = _resultInspector.FindPageObjectResult( pageObjectSelection.PageObjectKey );

            // Objects with no computed result produce no entry at all, not even an error result.
            if ( pageObjectResult is null )
            {
                continue;
            }

            pageObjectSelectionResults.Add( ResolvePageObject( pageObjectSelection, pageObjectResult ) );
        }

        // Results keep the order of the input selections, minus any that were skipped.
        return new PageSelectionResult( input.Selection, input.ProjectResult, pageObjectSelectionResults.ToImmutable() );
    }
}
