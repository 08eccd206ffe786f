/*
 * Tests the evaluator that allows a tool only while two or more shapes are selected in the host
 * window, counting them through SelectedShapesQuantifier over that window, and the change events
 * it raises.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Oak.Core.Behavior;
using Xunit;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// The slide tools' evaluators over the shapes selected in the host's window.
/// </summary>
public sealed class SlideToolEvaluatorTests
{
    [Fact]
    public void A_two_shape_tool_is_disabled_with_one_shape_selected_and_enabled_once_a_second_is_added()
    {
        var host = new HostWindow(HostWindow.Box(1, 10, 10, 50, 20), HostWindow.Box(2, 100, 40, 30, 30));
        host.Window.Select(host.Shapes(1));
        ICommandEvaluator evaluator = new TwoOrMoreShapesSelectedEvaluator(new SelectedShapesQuantifier(host.Window));
        var changes = 0;
        // Counts each change notification the evaluator raises.
        evaluator.CanExecuteChanged.Add((_, _) => changes++, false);

        Assert.False(evaluator.CanExecute());
        host.Window.Select(host.Shapes(1, 2));
        Assert.True(evaluator.CanExecute());
        host.Window.Unselect();
        Assert.False(evaluator.CanExecute());
        // Two changes: from one shape to two enables the tool, and clearing the selection disables
        // it; the starting state is not a change.
        Assert.Equal(2, changes);
    }
}
