/*
 * Edits a chart and a table through a composed window's command container and checks the rendered
 * result, the history count and undo. PlaceChart and PlaceTable push an object onto the window's
 * page through a DictatePageObjectProcess resolved against the last project. Texts reads a table's
 * cells as plain text through TableObjectTabular. TextWeights resolves the font weight of every
 * text path in a chart's result package. Each test takes a baseline, runs one command, expects
 * exactly one history step and checks that one Undo restores the baseline.
 */
using System.Collections.Immutable;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.Localization;
using Dratanor.Data.NumberFormatting;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Filtering.Naming;
using Dratanor.Oak.Core.Filtering.Suggestors;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.TableSelectionSystem;
using Dratanor.Oak.UI.Behavior.Commands;
using Dratanor.Oak.UI.ViewModels;
using Dratanor.Tests.OakCore.Session;
using Dratanor.Tests.PowerPoint;
using Dratanor.WebApi.Models;
using SimpleInjector;
using Xunit;
using Cell = Dratanor.Oak.Core.Tables.Cell;
using IFontRepository = Dratanor.Oak.Core.Resources.IFontRepository;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// Editing a chart or a table through the window's command container, as the composed add-in joins
/// it: a text rule added and moved to, cells pasted from the clipboard, and the data sheet editor.
/// </summary>
public sealed class EditingCommandTests
{
    /// <summary>
    /// Edit, EditData and Charts together, enough for both the chart and the table editing below.
    /// </summary>
    private const LicenseCapability Licence = LicenseCapability.Edit | LicenseCapability.EditData | LicenseCapability.Charts;

    // The column chart of three regions' sales (its series in a column), placed on the window's page.
    private static PageObjectKey PlaceChart(ComposedWindow window)
    {
        // The chart is built in a separate project. Its single data service is added to the
        // window's project along with the dictated chart, so the chart's data comes with it.
        var (withChart, key) = SessionPipelineTests.WithColumnChart(window.Pipeline.LastResult.Project);
        var chart = withChart.Document.Pages.Single().Objects.Single();
        window.Pipeline.Push(new DictatePageObjectProcess(window.Page.Key, chart)
            .Resolve(window.Pipeline.LastResult.Project.WithDataServices(withChart.DataServices.Single())));
        return key;
    }

    // A table of three columns and three rows whose cells read "r0c0" … "r2c2".
    private static PageObjectKey PlaceTable(ComposedWindow window)
    {
        // Embedded data is replaced, not changed: SetCell returns new data, which is assigned back
        // on every step. The nested loops pair each row and column key with its index, so cell (r,
        // c) reads "r{r}c{c}".
        var data = EmbeddedData.CreateEmpty(3, 3);
        foreach (var (row, r) in data.Rows.Select((x, i) => (x, i)))
            foreach (var (column, c) in data.Columns.Select((x, i) => (x, i)))
                data = data.SetCell(new CellDataKey(column.Key, row.Key), new ContentCell(Text.FromString($"r{r}c{c}")));
        var table = TableObject.Create(PageObjectKey.CreateUnique(), LocalizationInfo.Invariant)
            .WithPosition(CustomPositionDefinition.Create(100, 80, 400, 300))
            .WithData(new EmbeddedOverridableData(data));
        window.Pipeline.Push(new DictatePageObjectProcess(window.Page.Key, table).Resolve(window.Pipeline.LastResult.Project));
        return table.Key;
    }

    /// <summary>
    /// Row and column counts come from the result's structure, and cells are read by index, so the
    /// grid matches the table as rendered.
    /// </summary>
    private static string[][] Texts(ComposedWindow window, PageObjectKey key)
    {
        var result = window.Inspector.FindPageObjectResult<TableObjectResult>(key)!;
        var table = new TableObjectTabular(result);
        return Enumerable.Range(0, result.Structure.Rows.Length)
            .Select(row => Enumerable.Range(0, result.Structure.Columns.Length).Select(column => table.GetCell(row, column).Content.ToPlainText()).ToArray())
            .ToArray();
    }

    /// <summary>
    /// Yields one weight per text path that the text-domain selector finds. It is empty when the
    /// chart has no text, which is why the test below first asserts it is not empty.
    /// </summary>
    private static FontWeight[] TextWeights(ComposedWindow window, PageObjectKey key)
    {
        var package = window.Inspector.FindPageObjectResult<ChartObjectResult>(key)!.Package;
        return package.FindBySelector(new FilterDomainSelector(FilterDomain.Text))
            .Select(path => package.ResolveValue<FontWeight, FontWeightProperty>(path)).ToArray();
    }

    [Fact]
    public void Bold_toggled_on_a_chart_adds_a_text_rule_that_renders_its_text_bold_and_one_undo_takes_it_away()
    {
        using var window = new ComposedWindow(Licence);
        // The bold toggle as 007 registers it where the visual grid's static stack is off, and the
        // filter suggestions it builds its rule from.
        window.Container.Register<ICommandHandlerBase<ToggleBoldCommand, ICommandContext>, ToggleModifierBoldCommandHandler>(Lifestyle.Scoped);
        window.Container.Register<ISyntaxFilterSuggestorContainer, SyntaxFilterSuggestorContainer>(Lifestyle.Scoped);
        window.Container.Register<IFilterSuggestionFactory, FilterSuggestionRootSource>(Lifestyle.Scoped);
        window.Container.Register<IFilterNaming, FilterNaming>(Lifestyle.Scoped);
        window.Container.Register<ISelectionResultInspector, SelectionResultInspector>(Lifestyle.Scoped);
        var key = PlaceChart(window);
        // The chart is selected before toggling, as it would be when the user presses bold.
        window.Selection.Push(new SelectPageObjectsProcess([ChartObjectSelection.Create(key)]));
        // Without this guard, the Assert.All below would pass on an empty list.
        Assert.NotEmpty(TextWeights(window, key));
        Assert.DoesNotContain(FontWeights.Bold, TextWeights(window, key));

        window.Commands.Bake(new ToggleBoldCommand(key)).Execute();

        var chart = window.Inspector.FindPageObjectResult<ChartObjectResult>(key)!.ChartObject;
        // The toggle adds exactly one first-level modifier, and it is a character style.
        Assert.IsType<CharacterStyleModifier>(Assert.Single(chart.Modifiers.GetFirstLevel()));
        Assert.All(TextWeights(window, key), weight => Assert.Equal(FontWeights.Bold, weight));
        Assert.Equal(1, window.History.CurrentCount);

        window.History.Undo();
        Assert.Empty(window.Inspector.FindPageObjectResult<ChartObjectResult>(key)!.ChartObject.Modifiers.GetFirstLevel());
        Assert.DoesNotContain(FontWeights.Bold, TextWeights(window, key));
    }

    [Fact]
    public void Two_rows_of_cells_on_the_clipboard_are_pasted_from_the_anchor_in_one_step_and_nothing_to_paste_leaves_paste_disabled()
    {
        // A window with nothing on its clipboard leaves paste unable to execute.
        using (var empty = new ComposedWindow(Licence))
        {
            var key = PlaceTable(empty);
            empty.Selection.Push(new SelectPageObjectsProcess([TableObjectSelection.Create(key)]));
            var paste = empty.Commands.Bake(new PasteCellDataFromClipboardCommand(key, new ColumnSelectionBounds(1, 1, 3, new Cell(1, 1))));
            Assert.False(paste.CanExecute());
        }

        using var window = new ComposedWindow(Licence);
        // Tab-separated cells and CRLF-separated rows give two rows of two cells. The trailing
        // line break adds no empty row, as the expected grid shows.
        window.Clipboard.SetTextAsync("12\tNorth\r\n7\tSouth\r\n").Wait();
        var table = PlaceTable(window);
        window.Selection.Push(new SelectPageObjectsProcess([TableObjectSelection.Create(table)]));
        // This snapshot is what one Undo must bring the table back to.
        var before = Texts(window, table);

        // Anchored at the second column's second row: the two rows fill its two columns right and down.
        var command = window.Commands.Bake(new PasteCellDataFromClipboardCommand(table, new ColumnSelectionBounds(1, 1, 3, new Cell(1, 1))));
        Assert.True(command.CanExecute());
        command.Execute();

        // "12" lands in (1,1), "North" in (1,2), "7" in (2,1) and "South" in (2,2); row 0 and
        // column 0 keep their text.
        Assert.Equal([["r0c0", "r0c1", "r0c2"], ["r1c0", "12", "North"], ["r2c0", "7", "South"]], Texts(window, table));
        var cell = new TableObjectTabular(window.Inspector.FindPageObjectResult<TableObjectResult>(table)!).GetCell(1, 1).Content;
        // The pasted "12" is stored as a number run, not as plain text.
        Assert.True(cell.IsSingleInline(out NumberRun _));
        Assert.Equal(1, window.History.CurrentCount);

        window.History.Undo();
        Assert.Equal(before, Texts(window, table));
    }

    [Fact]
    public void A_value_edited_in_the_data_sheet_editor_changes_the_charts_data_and_one_undo_brings_it_back()
    {
        using var window = new ComposedWindow(Licence);
        var key = PlaceChart(window);
        // The editor as the data table editor command's handler opens it, over the window's pipelines and commands.
        using var editor = new DataTableEditor2VM(window.Pipeline, window.Commands, window.Selection, window.Get<IClipboardDataService>(),
            FakeHost.Create<IFontRepository>(), null, key, ImmutableArray<CellDataKey>.Empty, null);
        var source = editor.DataSource;
        // The sample chart's data shows columns A and B and rows 1 to 4 in the editor.
        Assert.Equal(["A", "B"], source.Columns.Select(x => x.Header));
        Assert.Equal(["1", "2", "3", "4"], source.Rows.Select(x => x.Header));
        // Column index 1 and row index 2 give the cell that starts at 30.
        var south = new CellDataKey(source.Columns[1].Key, source.Rows[2].Key);
        Assert.Equal("30", source.GetCellContent(south).ToPlainText());
        var changes = 0;
        // Every ContentChanged event is counted, so the single commit can be checked to raise
        // exactly one.
        source.ContentChanged.Add((_, _) => changes++, false);

        // The number as the cell's editor hands it over when the edit is committed.
        source.SetCellContent(south, Text.FromInline(new NumberRun(new Number(45, CompositeNumberFormat.Default), TextStyle.Empty)));

        // A local function, so the chart's data is read again from the current result after each
        // change and after undo.
        IReadableData Data() => (IReadableData)window.Inspector.FindPageObjectResult<ChartObjectResult>(key)!.DataService.Data;
        Assert.Equal("45", Data().GetCell(south).Content.ToPlainText());
        Assert.Equal("45", source.GetCellContent(south).ToPlainText());
        // One commit raises one change event and makes one history step.
        Assert.Equal(1, changes);
        Assert.Equal(1, window.History.CurrentCount);

        window.History.Undo();
        Assert.Equal("30", Data().GetCell(south).Content.ToPlainText());
        Assert.Equal("30", source.GetCellContent(south).ToPlainText());
    }
}
