using System.Collections.Immutable;
using Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.UI.Controls;
using Xunit;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// The distribute tool's spacing, as its command handler asks the service for it (the handler itself reads the Ctrl key
/// through WPF's keyboard, which does not load here): by targets the outermost objects stay and the others are spaced
/// evenly between them; respecting the constraints spreads every object over the slide within the margins.
/// </summary>
public sealed class DistributeTests
{
    private static IBoundsRepresentation At(double x, double width) =>
        new PageObjectBoundsRepresentation(PageObjectKey.CreateUnique(), new Rectangle(x, 100, width, 40));

    private static double[] Lefts(ImmutableArray<IBoundsRepresentation> input, ImmutableArray<IBoundsRepresentation> output) =>
        input.Select(i => output.Single(o => ((PageObjectBoundsRepresentation)o).PageObjectKey == ((PageObjectBoundsRepresentation)i).PageObjectKey).Bounds.X).ToArray();

    [Fact]
    public void Objects_are_spaced_evenly_between_the_outermost_ones_or_within_the_slides_margins()
    {
        var input = ImmutableArray.Create(At(400, 100), At(0, 100), At(150, 50));
        var service = new DistributeService();

        // 500 wide, 250 of it objects: gaps of 125, so only the middle object moves, to 100 + 125.
        var byTargets = service.Distribute(input, Orientation.Horizontal, new DistributeConstraints(0, 960, 0), DistributeMode.ByTargets);
        Assert.Equal(new double[] { 400, 0, 225 }, Lefts(input, byTargets));

        // A 960 wide slide with margins of 100: 760 to fill, gaps of 255.
        var withinMargins = service.Distribute(input, Orientation.Horizontal, new DistributeConstraints(0, 960, 100), DistributeMode.RespectConstraints);
        Assert.Equal(new double[] { 760, 100, 455 }, Lefts(input, withinMargins));
    }

    [Fact]
    public void An_object_spanning_the_whole_range_stays_and_the_others_are_spaced_across_it()
    {
        // A backdrop from 0 to 500 holds both outermost edges; the two objects on it are spread from edge to edge.
        var input = ImmutableArray.Create(At(0, 500), At(200, 100), At(260, 50));

        var output = new DistributeService().Distribute(input, Orientation.Horizontal, new DistributeConstraints(0, 960, 0), DistributeMode.ByTargets);

        Assert.Equal(new double[] { 0, 0, 450 }, Lefts(input, output));
        Assert.All(output, o => Assert.Equal(100, o.Bounds.Y));
    }
}
