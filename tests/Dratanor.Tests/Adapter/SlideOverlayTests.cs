using System.Collections.Immutable;
using Dratanor.Data.Localization;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction;
using Dratanor.Input;
using Dratanor.Oak.Core;
using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Highlighting;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.ContextMenus;
using Dratanor.Oak.UI.ContextMenus.Items;
using Dratanor.Oak.UI.Gizmos;
using Dratanor.Oak.UI.Services;
using Dratanor.Tests.OakCore.Session;
using Dratanor.Tests.PowerPoint;
using Dratanor.WebApi.Models;
using Xunit;
using ModifierKey = Dratanor.Input.ModifierKey;
using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;
using IFontRepository = Dratanor.Oak.Core.Resources.IFontRepository;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// The overlay over the slide, beneath its WPF controls, in a window of the composed add-in: which
/// page objects of the active slide get a control and where, what a press on one selects, which
/// context menu its handler gives and what an entry of it sends through the window's command
/// container, and which of its notifications are shown.
/// </summary>
public sealed class SlideOverlayTests
{
    private static GanttObject Gantt()
    {
        var start = new DateTime(2026, 3, 2);
        var hidden = new DateAxisGranularityLevel(Show: false, Separator: false, Shade: false);
        var structure = new GanttStructure(ImmutableList.Create(GanttColumn.CreatePlotColumn()), ImmutableList<GanttSwimlane>.Empty,
            ImmutableList<GanttMilestone>.Empty, ImmutableList<GanttBracket>.Empty,
            new DateAxisSettings(ModableValue.Create(start, AxisValueMode.Automatic), ModableValue.Create(start, AxisValueMode.Automatic),
                new DateAxisGranularity(hidden, hidden, hidden, hidden, hidden, AutomaticSeparators: true, AutomaticShades: true),
                ShadeWeekends: false, ShowWeekends: true));
        return GanttObject.Create(PageObjectKey.CreateUnique(), structure, LocalizationInfo.Invariant, PageColorSchemePointer.Create(), StaticGanttObjectStyle.Empty)
            .WithPosition(CustomPositionDefinition.Create(560, 300, 300, 150));
    }

    // A window whose slide holds a column chart (at 100, 80, 400 by 300) and a Gantt chart, drawn
    // into shapes by the adapter's binders; the slide interface model holds them as the window
    // binder loads it.
    internal static (ComposedWindow Window, PageObjectKey Chart, PageObjectKey Gantt, ISlideInterfaceModel Model) Slide()
    {
        var window = new ComposedWindow(LicenseCapability.Edit | LicenseCapability.Create | LicenseCapability.Restructure | LicenseCapability.Charts | LicenseCapability.Gantt);
        var (withChart, chartKey) = SessionPipelineTests.WithColumnChart(window.Pipeline.LastResult.Project);
        var chart = withChart.Document.Pages.Single().Objects.Single();
        var gantt = Gantt();
        var project = window.Pipeline.LastResult.Project;
        project = new DictatePageObjectProcess(window.Page.Key, chart).Resolve(project.WithDataServices([.. project.DataServices, .. withChart.DataServices]));
        window.Pipeline.Push(new DictatePageObjectProcess(window.Page.Key, gantt).Resolve(project));

        var model = (SlideInterfaceModel)window.Get<ISlideInterfaceModel>();
        window.Host.Window.ActiveSlide.SynchronizeShapes();
        foreach (var binder in window.Binder.PageBinders.Single().PageObjectBinders)
            model.AddPageObject(binder);
        return (window, chartKey, gantt.Key, model);
    }

    [Fact]
    public void Each_drawn_page_object_of_the_slide_gets_a_control_at_its_bounds_and_a_press_selects_it()
    {
        var (window, chart, gantt, model) = Slide();
        using var _ = window;

        var controls = PageObjectControls.Find(model, window.Inspector);
        Assert.Equal([chart, gantt], controls.Select(x => x.Key));
        Assert.Equal((100d, 80d, 400d, 300d), (controls[0].RenderResult.RenderBounds.Left, controls[0].RenderResult.RenderBounds.Top,
            controls[0].RenderResult.RenderBounds.Width, controls[0].RenderResult.RenderBounds.Height));

        // A press on the chart selects it alone; with Ctrl, a press on the Gantt chart adds it; a
        // press on a selected one keeps the selection.
        PageObjectKey[] Selected() => window.Selection.LastResult.PageObjectSelections.Select(x => x.PageObjectKey).ToArray();
        void Press(PageObjectKey key, ModifierKey modifiers)
        {
            var selection = PageObjectControls.SelectOnPress(window.Selection.LastResult, window.Inspector.FindPageObjectResult(key), modifiers);
            if (selection.HasValue)
                window.Selection.Push(selection.Value);
        }

        Press(chart, ModifierKey.None);
        Assert.Equal([chart], Selected());
        Press(gantt, ModifierKey.Ctrl);
        Assert.Equal([chart, gantt], Selected());
        Assert.False(PageObjectControls.SelectOnPress(window.Selection.LastResult, window.Inspector.FindPageObjectResult(chart), ModifierKey.None).HasValue);
        Press(gantt, ModifierKey.None);
        Assert.Equal([chart, gantt], Selected());

        // The Gantt chart leaves the project: its control goes, though the slide model still holds
        // it until the window binder removes it.
        window.Pipeline.Push(window.Pipeline.LastResult.Project.VisitPage(page => page.WithObjects(page.Objects.RemoveAll(x => x.Key == gantt))));
        Assert.Equal([chart], PageObjectControls.Find(model, window.Inspector).Select(x => x.Key));
    }

    [Fact]
    public void A_chart_and_a_Gantt_chart_get_their_context_menus_from_their_handlers_and_Delete_removes_the_chart_through_the_window()
    {
        var (window, chart, gantt, _) = Slide();
        using var __ = window;
        var handlers = new PageObjectControlHandlerFactory(window.Window, window.Pipeline, window.Inspector, window.Selection,
            FakeHost.Create<IHighlightPipeline>(), new ChartObjectContextMenuItemsFactory(window.Inspector, window.Pipeline),
            new GanttObjectContextMenuItemsFactory(), new TableObjectContextMenuItemsFactory(), FakeHost.Create<IColorSwatchSourceFactory>(),
            FakeHost.Create<IColorSchemeResolverFactory>(), FakeHost.Create<IViewModelFactory>(), window.Get<IScopedDependencyFactory>(),
            FakeHost.Create<IFontRepository>(), window.Configuration);
        // No gizmo is built here (they are WPF's), so no scale or highlight brush is given.
        IPageObjectControlHandler Handler(PageObjectKey key) =>
            handlers.Create(key, null, new LockableVisualStateService(), null, new CellToolboxProducer(window.Selection));

        var chartMenu = Handler(chart).GetContextMenuItems().ToList();
        Assert.Equal([typeof(AddAuxiliaryMenuItem), typeof(DuplicatePageObjectMenuItem), typeof(DeletePageObjectMenuItem)], chartMenu.Select(x => x.GetType()));
        Assert.Equal([typeof(DuplicatePageObjectMenuItem), typeof(DeletePageObjectMenuItem)], Handler(gantt).GetContextMenuItems().Select(x => x.GetType()));
        // A key the project does not hold is no kind that has a menu.
        Assert.Empty(Handler(PageObjectKey.CreateUnique()).GetContextMenuItems());

        // Pressing Delete runs its command in the window's container, which removes the chart.
        var delete = ((DeletePageObjectMenuItem)chartMenu.Last()).CreateCommand();
        Assert.True(delete.CanExecute(null));
        delete.Execute(null);
        Assert.Null(window.Inspector.FindPageObjectResult(chart));
        Assert.NotNull(window.Inspector.FindPageObjectResult(gantt));
    }

    [Fact]
    public void A_notification_is_shown_when_it_appears_and_again_only_after_it_went()
    {
        var stale = new SimplePageObjectNotification("Data is stale");
        var noColumns = new NoColumnsNotification();
        ImmutableList<IPageObjectNotification> List(params IPageObjectNotification[] notifications) => [.. notifications];

        var first = Assert.Single(PageObjectControls.Announce(List(), List(stale)));
        Assert.Equal(("Data is stale", AppNotificationType.Warning), (first.Text, first.Type));

        // Another notification of the same kind counts as the one shown.
        var added = Assert.Single(PageObjectControls.Announce(List(new SimplePageObjectNotification("Data is stale")), List(stale, noColumns)));
        Assert.Equal(("No columns", AppNotificationType.Error), (added.Text, added.Type));

        Assert.Empty(PageObjectControls.Announce(List(stale, noColumns), List(noColumns)));
        Assert.Equal(["Data is stale"], PageObjectControls.Announce(List(noColumns), List(stale, noColumns)).Select(x => x.Text));
    }
}
