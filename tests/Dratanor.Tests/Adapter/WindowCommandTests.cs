using System.Collections.Immutable;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;
using Dratanor.Data.Primitives;
using Dratanor.Elements.Text;
using Dratanor.Events;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Repurposing;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Logging;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.UI.ContextMenus.Items;
using Dratanor.Tests.OakCore.Session;
using Dratanor.WebApi.Models;
using Dratanor.Data.Parsing;
using Dratanor.Data.Readers.Clipboard;
using Dratanor.Data.Readers.Excel;
using Dratanor.Data.Readers.SpreadsheetML;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Oak.Core.DataConnections;
using Dratanor.Oak.Core.DataImport;
using Dratanor.Library.Serializable.Storage.OneDrive;
using SimpleInjector;
using Xunit;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// Commands sent to the composed window's command container reach the handlers the composition registers, in the
/// form the container serves: the ribbon's buttons, a chart's context menu, an asynchronous data update.
/// </summary>
public sealed class WindowCommandTests
{
    // The ribbon's buttons of one window, as the window's scope makes them over its command container.
    private static IRibbonButtonManager Ribbon(ComposedWindow window, params IRibbonButtonFactory[] buttons) =>
        new RibbonButtonManagerFactory(buttons, [], [], Array.Empty<IPowerPointRepurposedCommandHandlerFactory>()).Create(window.Commands);

    // A column chart of three regions' sales on the window's page, over the data service it reads.
    internal static (ChartObject Chart, IDataService Service) AddChart(ComposedWindow window)
    {
        var (project, key) = SessionPipelineTests.WithColumnChart(window.Pipeline.LastResult.Project);
        var chart = (ChartObject)project.Document.Pages.Single().Objects.Single(x => x.Key == key);
        var service = project.DataServices.Single();
        window.Pipeline.Push(new DictatePageObjectProcess(window.Page.Key, chart).Resolve(window.Pipeline.LastResult.Project.WithDataServices(service)));
        return (chart, service);
    }

    [Fact]
    public void The_ribbons_align_button_stays_disabled_while_the_licence_lacks_the_slide_tools_capability()
    {
        using var window = new ComposedWindow(LicenseCapability.PowerTools | LicenseCapability.Edit,
            HostWindow.Box(1, 100, 50, 200, 80), HostWindow.Box(2, 40, 200, 60, 30), HostWindow.Box(3, 500, 300, 120, 40));
        var ids = new ElementIdProvider();
        // The button's command is baked with its handler from the generated list when the window's ribbon is made.
        var align = Ribbon(window, new AlignBottomCommandFactory(ids)).GetRibbonButton(ids.CreateID<AlignBottomCommandFactory>());

        window.Host.Window.Select(window.Host.Shapes(1, 2, 3));
        Assert.False(align.Enabled);

        // The licence the user takes next carries the slide tools. (A click runs AlignCommandHandler, which reads the
        // selection through the slide interface's objects, drawn as WPF geometry, and Ctrl through WPF's keyboard:
        // the plain runtime cannot load either.)
        window.State.OnNext(ComposedWindow.Licensed(LicenseCapability.PowerTools | LicenseCapability.Edit | LicenseCapability.Gantt));
        Assert.True(align.Enabled);
    }

    [Fact]
    public void A_charts_legend_menu_item_adds_the_legend_undo_takes_it_back_and_unchecking_deletes_it()
    {
        using var window = new ComposedWindow(LicenseCapability.Edit);
        var (chart, _) = AddChart(window);
        // The window's UI manager, handed its command container as the window binder's initializer does.
        var uiManager = new UIManager(window.Session, new ApplicationLogger());
        uiManager.SetCommandHandlerContainer(window.Commands);
        var legendItem = new ChartObjectAddLegendMenuItem(chart, uiManager).CreateViewModel();
        ChartLegendObject[] Legends() => window.Page.Objects.OfType<ChartLegendObject>().ToArray();

        Assert.False(legendItem.IsChecked);
        legendItem.Toggle();
        Assert.Equal(chart.Structure.PlotDefinition.Key, Assert.Single(Legends()).PlotKey);
        Assert.True(legendItem.IsChecked);
        Assert.Equal(1, window.History.CurrentCount);

        window.History.Undo();
        Assert.Empty(Legends());
        Assert.False(legendItem.IsChecked);

        legendItem.Toggle();
        Assert.Single(Legends());
        legendItem.Toggle();
        Assert.Empty(Legends());
        Assert.Contains(window.Page.Objects, x => x.Key == chart.Key);
    }

    [Fact]
    public async Task Fresh_data_reaches_a_chart_through_the_asynchronous_update_and_undo_restores_the_old_data()
    {
        using var window = new ComposedWindow(LicenseCapability.EditData);
        var (chart, service) = AddChart(window);
        var data = ((IConnectedDataService)service).GetExternalData();
        var northSales = new CellDataKey(data.Columns[1].Key, data.Rows[1].Key);
        string NorthSales() => window.Inspector.FindPageObjectResult<ChartObjectResult>(chart.Key)!.Data.GetCell(northSales).Content.ToPlainText();
        Assert.Equal("10", NorthSales());

        // The same table with North's sales at 40, as a fetch from the source brings it.
        var fresh = new ExternalData(data.ToDenseDataStorage().SetCell(northSales, new ContentCell(
            Text.FromInline(new NumberRun(new Number(40, CompositeNumberFormat.Default), TextStyle.Empty)), InteriorStyle.Empty, null)), DateTime.UtcNow);

        // The handler records its progress and yields to the window between the services it updates; it has ended
        // when the progress is idle again.
        var progress = (IProgressReporter)window.Get<IProgressRecorder>();
        var ended = new TaskCompletionSource();
        using var listener = progress.StatusChanged.From().Subscribe(x => { if (x.Value == ProgressStatus.Idle) ended.TrySetResult(); });
        window.Commands.Bake(new UpdateDataServicesCommand(ImmutableDictionary<DataServiceKey, ExternalData>.Empty.Add(service.Key, fresh))).Execute();
        await ended.Task.WaitAsync(TimeSpan.FromSeconds(10));

        Assert.Equal("40", NorthSales());
        Assert.Equal(1, window.History.CurrentCount);
        window.History.Undo();
        Assert.Equal("10", NorthSales());
    }

    [Fact]
    public async Task A_range_copied_in_Excel_becomes_a_table_linked_to_its_workbook_through_the_asynchronous_handler()
    {
        using var window = new ComposedWindow(LicenseCapability.EditData | LicenseCapability.Agenda200);
        // What Excel puts on the clipboard when two columns and two rows of a saved workbook are copied: the link to
        // the range (the ANSI code page's bytes, parts apart by NULs) and the cells as an XML spreadsheet.
        window.Clipboard.Formats["Link"] = System.Text.Encoding.Latin1.GetBytes("Excel\0C:\\Reports\\[Sales.xlsx]Sales\0R1C1:R2C2\0\0");
        window.Clipboard.Formats["XML Spreadsheet"] = System.Text.Encoding.UTF8.GetBytes(OakCore.Data.ExcelDataConnectionTests.CopiedCells);

        window.Commands.Bake(new CreateTableFromClipboardCommand(DataServiceEmbedState.Keep)).Execute();
        // The handler returns to the window at its first wait and draws the table into a shape when the reading ends.
        for (var i = 0; i < 100 && window.ShapeTags.Count == 0; i++)
            await Task.Delay(50);

        var table = Assert.Single(window.Page.Objects.OfType<TableObject>());
        var service = Assert.Single(window.Pipeline.LastResult.Project.DataServices, x => x.Key == table.DataSourceKey);
        var linked = Assert.IsType<ExcelDataService>(service);
        Assert.Equal(@"C:\Reports\Sales.xlsx", linked.Definition.Address.Workbook.FilePath.ToString());
        Assert.Equal("North", window.Inspector.FindPageObjectResult<TableObjectResult>(table.Key)!.Data.GetCell(
            new CellDataKey(linked.GetExternalData().Columns[0].Key, linked.GetExternalData().Rows[1].Key)).Content.ToPlainText());
        Assert.Single(window.ShapeTags);
        Assert.Equal(1, window.History.CurrentCount);
    }
}
