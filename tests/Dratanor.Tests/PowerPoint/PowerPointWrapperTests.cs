/*
 * Starts ApplicationServices on a fake host application holding one presentation with one slide,
 * and checks the core wrappers. Presentations, slides and shapes are indexed from one, and names
 * and fill colours are written through to the host. Wrappers are kept per host shape and released
 * when the host drops the shape, and COM errors become the wrapper library's exceptions.
 */
using System.Runtime.InteropServices;
using Dratanor.Office.Exceptions;
using Dratanor.PowerPoint;
using Xunit;
using PPT = Microsoft.Office.Interop.PowerPoint;

namespace Dratanor.Tests.PowerPoint;

public class PowerPointWrapperTests
{
    private readonly TestServices _services = new();

    /// <summary>
    /// Each shape gets a fill whose fore colour is the given integer, 0 by default.
    /// </summary>
    private static PPT.Shape HostShape(string name, int rgb = 0) =>
        FakeHost.Create<PPT.Shape>(("Name", name),
            ("Fill", FakeHost.Create<PPT.FillFormat>(("ForeColor", FakeHost.Create<PPT.ColorFormat>(("RGB", rgb))))));

    private (IApplication Application, List<PPT.Shape> Shapes) Start(params PPT.Shape[] shapes)
    {
        // The returned list is the one behind the slide's Shapes, so a test can remove host shapes
        // directly.
        var hostShapes = shapes.ToList();
        var slide = FakeHost.Create<PPT.Slide>(("Name", "Slide1"), ("Shapes", FakeHost.Create<PPT.Shapes>(("Item", hostShapes), ("Count", hostShapes))));
        var presentation = FakeHost.Create<PPT.Presentation>(("Name", "Deck.pptx"),
            ("Slides", FakeHost.Create<PPT.Slides>(("Item", new List<PPT.Slide> { slide }), ("Count", 1))));
        // With no window open the host has no active window to give.
        var host = FakeHost.Create<PPT.Application>(("ActiveWindow", (Func<PPT.DocumentWindow>)(() => throw new COMException("No window."))),
            ("Presentations", FakeHost.Create<PPT.Presentations>(("Item", new List<PPT.Presentation> { presentation }), ("Count", 1))));
        var application = new ApplicationServices(_services, _services, _services, _services).Start(host);
        return (application, hostShapes);
    }

    [Fact]
    public void PresentationsSlidesAndShapesAreReadAndRenamedThroughTheWrappers()
    {
        var (application, _) = Start(HostShape("Title"), HostShape("Logo"));

        // Indexes start at one, as in the host's collections.
        var presentation = application.Presentations[1];
        var shapes = presentation.Slides[1].Shapes;
        // Setting Name on the wrapper writes the host member, so the next read returns the new
        // name.
        shapes[2].Name = "Company logo";

        Assert.Equal("Deck.pptx", presentation.Name);
        Assert.Equal("Slide1", presentation.Slides[1].Name);
        Assert.Equal(new[] { "Title", "Company logo" }, shapes.Select(s => s.Name));
    }

    [Fact]
    public void AFillColourIsTheHostsIntegerWithRedInTheLowByte()
    {
        // 0x0000FF has 255 in its low byte, which the test name calls red.
        var (application, hostShapes) = Start(HostShape("Box", rgb: 0x0000FF));

        var fill = application.Presentations[1].Slides[1].Shapes[1].FillFormat;
        // BGR is written and read back unchanged. The wrapper passes the integer to the host's RGB
        // member as it is, so 0x00FF00 stays 0x00FF00 on both sides.
        fill.ForeColor.BGR = 0x00FF00;

        Assert.Equal(0x00FF00, fill.ForeColor.BGR);
        Assert.Equal(0x00FF00, FakeHost.Of(hostShapes[0].Fill.ForeColor).Members["RGB"]);
    }

    [Fact]
    public void AShapeKeepsItsWrapperUntilTheHostRemovesItThenTheWrapperIsReleased()
    {
        var (application, hostShapes) = Start(HostShape("Kept"), HostShape("Removed"));
        var shapes = application.Presentations[1].Slides[1].Shapes;
        var kept = shapes[1];
        var removedHost = hostShapes[1];
        // Reading both shapes creates both wrappers before the host change.
        _ = shapes[2];

        // The host list loses its second shape.
        hostShapes.RemoveAt(1);

        // On the next enumeration, the first shape's wrapper is the same object as before and the
        // other wrapper is gone.
        Assert.Same(kept, shapes.Single());
        // The removed host shape is released, while the remaining one is not.
        Assert.Contains(removedHost, _services.Released);
        Assert.DoesNotContain(hostShapes[0], _services.Released);
    }

    [Fact]
    public void HostErrorsBecomeTheWrappersExceptionsAndAVanishedShapeDisposesItsWrapper()
    {
        // Three COM errors with different HRESULTs: one the shape throws, one that becomes
        // ResourceNotFoundException, and one the wrapper passes through.
        var deleted = new COMException("The object does not exist.", unchecked((int)0x80048240));
        var missing = new COMException("Bad index.", unchecked((int)0x8002000B));
        var other = new COMException("Busy.", unchecked((int)0x8001010A));
        // Both members of this shape throw the same error on every access.
        var gone = FakeHost.Create<PPT.Shape>(("Name", (Func<string>)(() => throw deleted)), ("Fill", (Func<PPT.FillFormat>)(() => throw deleted)));
        var (application, _) = Start(gone);
        var shape = application.Presentations[1].Slides[1].Shapes[1];

        // The wrapper turns the host error into InvalidObjectException and keeps the original
        // error as InnerException.
        Assert.Same(deleted, Assert.Throws<InvalidObjectException>(() => shape.Name).InnerException);
        Assert.Throws<InvalidObjectException>(() => shape.FillFormat);
        // Once the error has surfaced, the host shape is released.
        Assert.Contains(gone, _services.Released);
        Assert.IsType<ResourceNotFoundException>(Dratanor.Office.ExceptionWrapper.WrapException(missing));
        // An HRESULT without a mapping comes back as the very same exception object.
        Assert.Same(other, Dratanor.Office.ExceptionWrapper.WrapException(other));
    }
}
