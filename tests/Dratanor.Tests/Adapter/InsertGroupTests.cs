/*
 * Presses the ribbon's Insert buttons in a composed window and checks the page objects, the
 * interface operations sent and the host slide's shapes. Window wraps a ComposedWindow, sets any
 * installed feature flags and exposes the recorded operations and the first slide's shapes. Press
 * builds the button factory by reflection, resolving its constructor parameters from the
 * container. It then creates the button over the window's commands, checks that it is enabled and
 * clicks it. Each test then checks either a placed object or a single operation: the plot type
 * list, or the licence prompt when the capability is missing.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.UI.ViewModels;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Tests.PowerPoint;
using Dratanor.WebApi.Models;
using Xunit;
using MSO = Microsoft.Office.Core;
using PPT = Microsoft.Office.Interop.PowerPoint;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// The ribbon's Insert group pressed in a composed window: each button sends the ribbon
/// functionality command, which starts the functionality where the licence carries the capability
/// the button names and opens the licence prompt where it does not. The window's interface handler
/// is the host's side: it records the operations the add-in sends, as the operation table receives
/// them.
/// </summary>
public sealed class InsertGroupTests
{
    /// <summary>
    /// The capabilities the buttons need. One test removes ChartEditor to reach the licence prompt.
    /// </summary>
    private const LicenseCapability Licensed = LicenseCapability.ChartEditor | LicenseCapability.Pro | LicenseCapability.Agenda200 | LicenseCapability.Create;

    private sealed class Window : IDisposable
    {
        public Window(LicenseCapability capabilities, params string[] installedFlags)
        {
            Composed = new ComposedWindow(capabilities);
            // Each named flag is marked as installed; the Gantt and Agenda tests pass theirs.
            foreach (var flag in installedFlags)
                Composed.InstalledFlags[flag] = true;
        }

        public ComposedWindow Composed { get; }

        // The operations sent to the window's interface handler.
        public List<IUIOperation> Operations => Composed.Interface;

        public void Press<TFactory>() where TFactory : IRibbonButtonFactory
        {
            // The factory must have exactly one constructor. The element id provider is created
            // directly, and every other parameter is resolved from the window's container.
            var factory = (IRibbonButtonFactory)Activator.CreateInstance(typeof(TFactory),
                typeof(TFactory).GetConstructors().Single().GetParameters().Select(x => x.ParameterType == typeof(IElementIdProvider<IIdentifiableElementFactory>)
                    ? new ElementIdProvider() : Composed.Container.GetInstance(x.ParameterType)).ToArray());
            var button = factory.Create(new StatefulCommandOfficeActionFactory(Composed.Commands));
            // Checking Enabled before clicking makes a disabled button fail the test, so it cannot
            // pass by doing nothing.
            Assert.True(button.Enabled);
            button.Click();
        }

        public List<PPT.Shape> SlideShapes => HostDeck.ShapesOf(Composed.Host.Deck.Slides[0]);

        public void Dispose() => Composed.Dispose();
    }

    [Fact]
    public void The_chart_button_shows_the_plot_types_and_the_chosen_type_is_placed_over_its_example_data()
    {
        using var window = new Window(Licensed);

        window.Press<StartCreateChartObjectFactory>();

        // The button only opens the plot type list. Nothing is placed until a type is chosen.
        var list = Assert.IsType<UIFloatingOperation>(Assert.Single(window.Operations));
        Assert.Equal("ChartPlotTypes", list.ContentCreator.Identity);
        Assert.Empty(window.Composed.Page.Objects);

        // The user picks a line chart: the list's command inserts it, visual insertion being off.
        window.Composed.Commands.Bake(new InsertChartObjectCommand(PlotType.LinePlot, EmptyPositionDefinition.Create())).TryExecute();

        var chart = Assert.IsType<ChartObject>(Assert.Single(window.Composed.Page.Objects));
        Assert.Equal(PlotType.LinePlot, window.Composed.Get<Dratanor.Oak.Core.Processes.IPlotDefinitionInspector>().ResolvePlotType(chart.Structure.PlotDefinition.Key));
        // Inserting the chart adds exactly one data service, and the chart's DataSourceKey points
        // at it.
        var service = Assert.Single(window.Composed.Pipeline.LastResult.Project.DataServices);
        Assert.Equal(service.Key, chart.DataSourceKey);
        Assert.NotEmpty(window.SlideShapes);
    }

    [Fact]
    public void Without_the_chart_editor_the_chart_button_opens_the_licence_prompt_which_starts_a_trial_and_closes()
    {
        // The bitwise removal keeps every other licensed capability.
        using var window = new Window(Licensed & ~LicenseCapability.ChartEditor);
        var trials = 0;
        // Replacing StartTrial on the fake state manager counts how often the prompt starts a
        // trial.
        FakeHost.Of(window.Composed.Get<IApplicationStateManager>()).Members["StartTrial"] = (Action)(() => trials++);

        window.Press<StartCreateChartObjectFactory>();

        // The single popup operation creates the trial dialog, and neither the page nor the slide
        // gains anything.
        var prompt = Assert.IsType<TrialUpgradeLicenseDialogVM>(Assert.IsType<PopupWindowUiOperation>(Assert.Single(window.Operations)).CreateViewable());
        Assert.Empty(window.Composed.Page.Objects);
        Assert.Empty(window.SlideShapes);
        var closed = false;
        prompt.RequestClose.Add((_, _) => closed = true, false);
        prompt.StartTrial.Execute(null);
        // The prompt is for the chart functionality, started one trial and asked to close.
        Assert.Equal((TrialUpgradeLicenseDialogVM.LicenseFunctionality.Chart, 1, true), (prompt.Functionality, trials, closed));
    }

    [Fact]
    public void The_visual_grid_button_places_an_empty_table()
    {
        using var window = new Window(Licensed);

        window.Press<StartCreateVisualGridFactory>();

        var table = Assert.IsType<TableObject>(Assert.Single(window.Composed.Page.Objects));
        Assert.Equal(TableObjectKind.VisualGrid, table.Kind);
        // The visual grid is placed directly, with no list or prompt sent to the interface.
        Assert.Empty(window.Operations);
        Assert.NotEmpty(window.SlideShapes);
    }

    [Fact]
    public void The_gantt_button_places_a_gantt_chart()
    {
        using var window = new Window(Licensed, "Gantt");

        window.Press<StartCreateGanttObjectFactory>();

        Assert.IsType<GanttObject>(Assert.Single(window.Composed.Page.Objects));
        Assert.NotEmpty(window.SlideShapes);
    }

    [Fact]
    public void The_agenda_button_places_a_chapter_on_a_new_slide_after_the_active_one()
    {
        using var window = new Window(Licensed, "Agenda");
        var deck = window.Composed.Host.Deck;
        // The first slide's own AddShape is kept before the new slide's AddShape is replaced, so
        // shapes are still made the same way.
        var draw = (Func<MSO.MsoAutoShapeType, float, float, float, float, PPT.Shape>)FakeHost.Of(deck.Slides[0].Shapes).Members["AddShape"];
        // The host adds a slide of the layout at the one-based index, as PowerPoint does; its shapes
        // are made as the first slide's are.
        FakeHost.Of(deck.Host.Slides).Members["AddSlide"] = (Func<int, PPT.CustomLayout, PPT.Slide>)((index, layout) =>
        {
            var slide = HostDeck.Slide(257, index);
            FakeHost.Of(slide).Members["CustomLayout"] = layout;
            FakeHost.Of(slide).Members["Tags"] = HostDeck.HostTags(new Dictionary<string, string>());
            FakeHost.Of(slide.Shapes).Members["AddShape"] = (Func<MSO.MsoAutoShapeType, float, float, float, float, PPT.Shape>)((type, left, top, width, height) =>
            {
                var shape = draw(type, left, top, width, height);
                // The shape was made by the first slide's AddShape, so it is moved off that
                // slide's list and onto the new slide's. This leaves the first slide empty.
                window.SlideShapes.Remove(shape);
                HostDeck.ShapesOf(slide).Add(shape);
                return shape;
            });
            // One-based to zero-based: AddSlide(2, …) inserts at position 1, which is
            // deck.Slides[1].
            deck.Slides.Insert(index - 1, slide);
            return slide;
        });

        window.Press<StartCreateAgendaChapterObjectFactory>();

        var pages = window.Composed.Pipeline.LastResult.Project.Document.Pages;
        // The project now has two pages: the active one stays empty and the new one holds the
        // chapter.
        Assert.Equal(2, pages.Length);
        Assert.Empty(pages[0].Objects);
        Assert.IsType<AgendaChapterObject>(Assert.Single(pages[1].Objects));
        Assert.Empty(window.SlideShapes);
        Assert.NotEmpty(HostDeck.ShapesOf(deck.Slides[1]));
    }

    [Fact]
    public void Restart_from_1_starts_a_new_agenda_on_the_active_slide()
    {
        using var window = new Window(Licensed, "Agenda");

        window.Press<StartCreateAgendaMenuSectionAgendaFactory>();

        var project = window.Composed.Pipeline.LastResult.Project;
        var section = Assert.Single(project.Document.Pages).AgendaMasterSection;
        Assert.NotNull(section);
        // The section points at a newly made agenda master resource, not the initial one, and the
        // project's resources contain it.
        Assert.NotEqual(Dratanor.Oak.Core.Agenda.AgendaStructurResultGenerator.InitialAgendaMasterResourceKey, section.Value);
        Assert.True(project.Resources.FindItem<Dratanor.Oak.Core.Resources.ResourceItems.AgendaMasterResource>(section.Value).HasValue);
    }
}
