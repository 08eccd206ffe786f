using Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.Core.Theming;
using Dratanor.WebApi.Models;
using Xunit;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// The composed window's command container enables a slide tool only for the selection it needs,
/// counted over the host's shapes and the add-in's page objects together, and only while the
/// presentation can be edited. (The licence gate of the slide tools is WindowCommandTests' align test.)
/// </summary>
public sealed class CommandContainerTests
{
    // A window over two host shapes whose page holds a Gantt chart, as the Gantt button's template makes it.
    private static (ComposedWindow Window, PageObjectKey Gantt) Window()
    {
        var window = new ComposedWindow(LicenseCapability.PowerTools | LicenseCapability.Edit | LicenseCapability.Gantt,
            HostWindow.Box(1, 10, 10, 50, 20), HostWindow.Box(2, 100, 40, 30, 30));
        var gantt = window.Get<IGanttObjectTemplateFactory>().Create(PageColorSchemePointer.Create()).GetUniqueClone(window.Get<IUniqueCloner<IPageObject>>());
        window.Pipeline.Push(new DictatePageObjectProcess(window.Page.Key, gantt).Resolve(window.Pipeline.LastResult.Project));
        return (window, gantt.Key);
    }

    [Fact]
    public void Swap_waits_for_exactly_two_selected_objects_counting_shapes_and_page_objects()
    {
        var (window, gantt) = Window();
        using var _ = window;
        var swap = window.Commands.Bake(new SwapCommand());
        Assert.False(swap.CanExecute());

        window.Host.Window.Select(window.Host.Shapes(1, 2));
        Assert.True(swap.CanExecute());

        // A shape and a page object count as two; two shapes and a page object are one too many.
        window.Selection.Push(new SelectPageObjectsProcess([GanttObjectSelection.Create(gantt)]));
        Assert.False(swap.CanExecute());
        window.Host.Window.Select(window.Host.Shapes(1));
        Assert.True(swap.CanExecute());
        window.Host.Window.Unselect();
        Assert.False(swap.CanExecute());
    }

    [Fact]
    public void A_presentation_marked_final_disables_the_slide_tools_and_editing_again_enables_them()
    {
        var (window, _) = Window();
        using var __ = window;
        var swap = window.Commands.Bake(new SwapCommand());
        window.Host.Window.Select(window.Host.Shapes(1, 2));
        Assert.True(swap.CanExecute());

        window.Host.Deck.Final = true;
        window.Host.Deck.Presentation.SynchronizeEditableState();
        Assert.False(swap.CanExecute());

        window.Host.Deck.Final = false;
        window.Host.Deck.Presentation.SynchronizeEditableState();
        Assert.True(swap.CanExecute());
    }
}
