/*
 * Checks that PanelGroupVM sets Direction by comparing the positions of the old and new selected
 * panels in Panels. It also checks that GetByHeader finds a panel by its header text.
 */
using Dratanor.Oak.UI.ViewModels;
using Dratanor.UI.WpfControls;
using Xunit;

namespace Dratanor.Tests.UI;

public class PanelGroupTests
{
    [Fact]
    public void SwitchingToALaterPanelSlidesForwardAndBackToAnEarlierOneBackward()
    {
        var group = new PanelGroupVM();
        var first = new PanelVM { Header = "Data" };
        var second = new PanelVM { Header = "Style" };
        var third = new PanelVM { Header = "Labels" };
        group.Panels.Add(first);
        group.Panels.Add(second);
        group.Panels.Add(third);
        group.SelectedPanel = first;

        group.SelectedPanel = third;
        // Moving from index 0 to index 2 is a move to a later position, so the direction is
        // Forward.
        Assert.Equal(Direction.Forward, group.Direction);

        group.SelectedPanel = second;
        // Moving from index 2 to index 1 is a move to an earlier position, so the direction is
        // Backward.
        Assert.Equal(Direction.Backward, group.Direction);
        Assert.Same(second, group.GetByHeader("Style"));
    }
}
