using System.Collections.Immutable;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.NumberFormatting;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Repurposing;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
using Dratanor.Library;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization;
using Dratanor.WebApi.Models;
using Xunit;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// PowerPoint's Paste, repurposed, as the composed window's command container runs it with the handlers the
/// composition registers: a spreadsheet range becomes a new table, and the add-in's own page object or modifiers
/// are pasted as what they are.
/// </summary>
public sealed class RepurposedPasteTests
{
    private const LicenseCapability Licence = LicenseCapability.Create | LicenseCapability.Edit | LicenseCapability.EditData | LicenseCapability.Agenda200;

    // Ctrl+V in the window, as the repurposed Paste's handler factory bakes it.
    private static void Paste(ComposedWindow window) => window.Commands.Bake(new PasteRepurposedOfficeCommand()).Execute();

    [Fact]
    public async Task A_range_copied_in_Excel_and_pasted_with_one_shape_selected_becomes_a_table_over_its_own_copy_of_the_cells()
    {
        using var window = new ComposedWindow(Licence, HostWindow.Box(1, 10, 10, 50, 20), HostWindow.Box(2, 100, 40, 30, 30));
        window.Clipboard.Formats["Link"] = System.Text.Encoding.Latin1.GetBytes("Excel\0C:\\Reports\\[Sales.xlsx]Sales\0R1C1:R2C2\0\0");
        window.Clipboard.Formats["XML Spreadsheet"] = System.Text.Encoding.UTF8.GetBytes(OakCore.Data.ExcelDataConnectionTests.CopiedCells);
        window.Host.Window.Select(window.Host.Shapes(1));

        // (With two or more shapes selected the paste fills them with the range's cells: PasteIntoShapes reads the
        // range again from the workbook, through the session's data importer (ISession.ManagerHub) in a running Excel.
        // The harness's session has no manager hub and no Excel runs here, so that branch is not run.)
        Paste(window);
        // The table handler returns to the window at its first wait and places the table when the reading ends.
        for (var i = 0; i < 100 && !window.Page.Objects.OfType<TableObject>().Any(); i++)
            await Task.Delay(50);

        var table = Assert.Single(window.Page.Objects.OfType<TableObject>());
        Assert.IsType<EmbeddedDataService>(Assert.Single(window.Pipeline.LastResult.Project.DataServices, x => x.Key == table.DataSourceKey));
        var cells = new TableObjectTabular(window.Inspector.FindPageObjectResult<TableObjectResult>(table.Key)!);
        Assert.Equal(["North", "42"], [cells.GetCell(1, 0).Content.ToPlainText(), cells.GetCell(1, 1).Content.ToPlainText()]);
        Assert.Equal(1, window.History.CurrentCount);
    }

    [Fact]
    public async Task With_Paste_as_Grunt_turned_off_a_range_from_Excel_is_left_to_PowerPoint_and_the_add_ins_own_objects_still_paste()
    {
        // The clipboard is read once, when the window's commands are made.
        async Task<bool> CanPasteWithTheSwitchOff(string format, byte[] data)
        {
            using var window = new ComposedWindow(Licence);
            // The add-in loads the stored switches at start.
            await ((IPreloadable)window.Get<IRuntimeConfigurationSource>()).Preload(CancellationToken.None);
            window.Clipboard.Formats[format] = data;
            var paste = window.Commands.Bake(new PasteRepurposedOfficeCommand());
            Assert.True(paste.CanExecute());

            window.Commands.Bake(new ToggleExcelPastingOverriddenCommand()).Execute();
            return paste.CanExecute();
        }

        Assert.False(await CanPasteWithTheSwitchOff("Link", System.Text.Encoding.Latin1.GetBytes("Excel\0C:\\Reports\\[Sales.xlsx]Sales\0R1C1:R2C2\0\0")));
        Assert.True(await CanPasteWithTheSwitchOff(GruntClipboardDataContainer.GruntDataFormat, [1]));
    }

    [Fact]
    public void The_add_ins_copied_chart_is_pasted_as_a_second_chart_over_its_own_embedded_copy_of_the_data()
    {
        using var window = new ComposedWindow(Licence);
        var (chart, service) = WindowCommandTests.AddChart(window);
        window.Commands.Bake(new CopyPageObjectCommand(chart.Key)).Execute();

        Paste(window);

        var copy = Assert.IsType<ChartObject>(Assert.Single(window.Page.Objects, x => x.Key != chart.Key));
        Assert.NotEqual(service.Key, copy.DataSourceKey);
        Assert.IsType<EmbeddedDataService>(Assert.Single(window.Pipeline.LastResult.Project.DataServices, x => x.Key == copy.DataSourceKey));
        var data = window.Inspector.FindPageObjectResult<ChartObjectResult>(copy.Key)!.Data;
        Assert.Equal("10", data.GetCell(new CellDataKey(data.Columns[1].Key, data.Rows[1].Key)).Content.ToPlainText());
        Assert.Equal(2, window.ShapeTags.Count);
    }

    [Fact]
    public void Modifiers_on_the_clipboard_are_pasted_onto_the_selected_page_object_under_keys_of_their_own()
    {
        using var window = new ComposedWindow(Licence);
        var (chart, _) = WindowCommandTests.AddChart(window);
        window.Selection.Push(new SelectPageObjectsProcess([ChartObjectSelection.Create(chart.Key)]));
        // A percent format copied from another chart, put on the clipboard in the container the copy command writes.
        var percent = ExcelNumberFormatModifier.Create(ModifierKey.CreateUnique()).WithNumberFormat(CompositeNumberFormat.Percent);
        var modifiers = new ModifierResourceData([percent], TagCollection.Create(), ImmutableDictionary<int, StructureDimensionKey>.Empty,
            ImmutableDictionary<int, StructureDimensionKey>.Empty, ImmutableDictionary<int, DimensionType>.Empty, ImmutableDictionary<int, DimensionType>.Empty);
        using (var stream = new MemoryStream())
        {
            window.Get<ISerializationService>().Serialize(window.Get<IIOFactory>(), stream, new GruntClipboardDataContainer(modifiers));
            window.Clipboard.Formats[GruntClipboardDataContainer.GruntDataFormat] = stream.ToArray();
        }

        Paste(window);

        var pasted = window.Inspector.FindPageObjectResult<ChartObjectResult>(chart.Key)!.ChartObject.Modifiers.GetFirstLevel();
        var format = Assert.IsType<ExcelNumberFormatModifier>(Assert.Single(pasted));
        Assert.Equal(CompositeNumberFormat.Percent, format.NumberFormat);
        Assert.NotEqual(percent.GetKey(), format.GetKey());
        Assert.Equal(1, window.History.CurrentCount);
    }
}
