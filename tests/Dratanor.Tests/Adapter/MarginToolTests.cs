using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Tests.PowerPoint;
using Xunit;
using MSO = Microsoft.Office.Core;
using PPT = Microsoft.Office.Interop.PowerPoint;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// The margin tool: the ribbon's margin button bakes its preset into the set-margin command, whose handler writes it to
/// the text frames of the shapes selected on the host slide; the margin editor reads it back from the selection.
/// </summary>
public sealed class MarginToolTests
{
    // The command the button hands to the window's action factory.
    private sealed class Capture : IOfficeActionFactory
    {
        public object? Command;

        public IOfficeAction Create<T>(T arg)
        {
            Command = arg;
            return FakeHost.Create<IOfficeAction>();
        }
    }

    private static PPT.TextFrame2 Frame(float margin) => FakeHost.Create<PPT.TextFrame2>(
        ("MarginLeft", margin), ("MarginTop", margin), ("MarginRight", margin), ("MarginBottom", margin));

    private static PPT.Shape TextShape(int id, float top, PPT.TextFrame2 frame, bool hasTextFrame = true)
    {
        var shape = HostWindow.Box(id, 100, top, 200, 40);
        FakeHost.Of(shape).Members["HasTextFrame"] = hasTextFrame ? MSO.MsoTriState.msoTrue : MSO.MsoTriState.msoFalse;
        FakeHost.Of(shape).Members["TextFrame2"] = frame;
        return shape;
    }

    private static (float, float, float, float) Margins(PPT.TextFrame2 frame) =>
        (frame.MarginLeft, frame.MarginTop, frame.MarginRight, frame.MarginBottom);

    [Fact]
    public void The_wide_preset_sets_every_margin_of_the_selected_text_frames_only()
    {
        PPT.TextFrame2[] frames = [Frame(7.2f), Frame(7.2f), Frame(3.6f), Frame(3.6f)];
        var host = new HostWindow(TextShape(1, 50, frames[0]), TextShape(2, 150, frames[1]), TextShape(3, 250, frames[2]),
            TextShape(4, 350, frames[3], hasTextFrame: false));
        host.Window.Select(host.Shapes(1, 2, 4));
        var capture = new Capture();

        new MarginWideCommandFactory(new ElementIdProvider()).Create(capture);
        new SetMarginCommandHandler(host.Window).Execute(Assert.IsType<SetMarginCommand>(capture.Command), null!);

        // 0.15 in on each side of the selected frames; the unselected shape and the selected one without a text frame
        // keep theirs.
        Assert.Equal((10.8f, 10.8f, 10.8f, 10.8f), Margins(frames[0]));
        Assert.Equal((10.8f, 10.8f, 10.8f, 10.8f), Margins(frames[1]));
        Assert.Equal((3.6f, 3.6f, 3.6f, 3.6f), Margins(frames[2]));
        Assert.Equal((3.6f, 3.6f, 3.6f, 3.6f), Margins(frames[3]));

        using var editor = new MarginEditService(host.Window);
        var read = editor.GetMargin();
        Assert.NotNull(read);
        Assert.Equal((10.8, 10.8, 10.8, 10.8), (read.Value.Left, read.Value.Top, read.Value.Right, read.Value.Bottom), new MarginComparer());
    }

    [Fact]
    public void Without_a_selected_text_frame_nothing_is_set_and_the_editor_reads_no_margin()
    {
        var frame = Frame(7.2f);
        var host = new HostWindow(TextShape(1, 50, frame), TextShape(2, 150, Frame(3.6f), hasTextFrame: false));
        host.Window.Select(host.Shapes(2));
        var capture = new Capture();

        new MarginWideCommandFactory(new ElementIdProvider()).Create(capture);
        new SetMarginCommandHandler(host.Window).Execute(Assert.IsType<SetMarginCommand>(capture.Command), null!);

        Assert.Equal((7.2f, 7.2f, 7.2f, 7.2f), Margins(frame));
        using var editor = new MarginEditService(host.Window);
        Assert.Null(editor.GetMargin());
    }

    // The editor reads the host's single-precision margins into doubles.
    private sealed class MarginComparer : IEqualityComparer<(double, double, double, double)>
    {
        private static bool Near(double a, double b) => Math.Abs(a - b) < 1e-5;

        public bool Equals((double, double, double, double) x, (double, double, double, double) y) =>
            Near(x.Item1, y.Item1) && Near(x.Item2, y.Item2) && Near(x.Item3, y.Item3) && Near(x.Item4, y.Item4);

        public int GetHashCode((double, double, double, double) obj) => 0;
    }
}
