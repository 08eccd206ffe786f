using Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction;
using Dratanor.Tests.PowerPoint;
using Xunit;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// The overlay follows the host's shapes: a page object's shape moved in PowerPoint changes the
/// window's slide interface model, whose Changed the overlay redraws on.
/// </summary>
public sealed class SlideOverlayFollowTests
{
    [Fact]
    public void A_chart_moved_in_the_host_changes_the_slide_model_and_a_synchronization_without_a_move_does_not()
    {
        var (window, chart, _, model) = SlideOverlayTests.Slide();
        using var __ = window;
        var changes = 0;
        using var subscription = model.Changed.Subscribe(_ => changes++);
        var shape = model.OfType<PageObjectSlideObject>().Single(x => x.Key == chart).Shape;

        // The host's shapes are read again one at a time, as the synchronization's shape workers do.
        shape.ForceSynchronize();
        Assert.Equal(0, changes);

        FakeHost.Of(HostDeck.ShapesOf(window.Host.Deck.Slides[0]).Single(x => x.Id == shape.Id)).Members["Left"] = 150f;
        shape.ForceSynchronize();
        Assert.Equal(1, changes);
        Assert.Equal(150f, shape.Left);
    }
}
