using Dratanor.PowerPoint.Augmentation;
using Dratanor.Tests.PowerPoint;
using MSO = Microsoft.Office.Core;
using PPT = Microsoft.Office.Interop.PowerPoint;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// A host document window in slide view over the one slide of a <see cref="HostDeck"/>; the host
/// selects the shapes of a range when the range's Select is called (and removes them from the slide
/// on Delete), and tells the selected ones through the window's Selection, as PowerPoint does.
/// </summary>
internal sealed class HostWindow
{
    private const int SlideView = 1, SlidesSelected = 1, ShapesSelected = 2;
    private readonly List<PPT.Shape> _selected = new();

    public HostWindow(params PPT.Shape[] shapes)
    {
        var slide = HostDeck.Slide(256, 1, shapes);
        var hostShapes = HostDeck.ShapesOf(slide);
        FakeHost.Of(slide.Shapes).Members["Range"] = (Func<object, PPT.ShapeRange>)(indices =>
        {
            var inRange = ((int[])indices).Select(i => hostShapes[i - 1]).ToList();
            return FakeHost.Create<PPT.ShapeRange>(("Item", inRange), ("Count", inRange), ("Parent", slide),
                ("Select", (Action<MSO.MsoTriState>)(_ => { _selected.Clear(); _selected.AddRange(inRange); })),
                ("Delete", () => { hostShapes.RemoveAll(inRange.Contains); _selected.RemoveAll(inRange.Contains); }));
        });
        Deck = new HostDeck(slide);
        var pane = FakeHost.Create<PPT.Pane>(("ViewType", (PPT.PpViewType)SlideView));
        var selection = FakeHost.Create<PPT.Selection>(
            ("Type", () => (PPT.PpSelectionType)(_selected.Count == 0 ? SlidesSelected : ShapesSelected)),
            ("SlideRange", () => FakeHost.Create<PPT.SlideRange>(("Item", new List<PPT.Slide> { slide }), ("Count", 1))),
            ("ShapeRange", () => FakeHost.Create<PPT.ShapeRange>(("Item", _selected.ToList()), ("Count", _selected.Count), ("Parent", slide))),
            ("Unselect", (Action)_selected.Clear));
        var host = FakeHost.Create<PPT.DocumentWindow>(("HWND", 4711), ("Selection", selection), ("ActivePane", pane),
            ("Panes", FakeHost.Create<PPT.Panes>(("Item", new List<PPT.Pane> { pane }), ("Count", 1))),
            ("PointsToScreenPixelsX", (Func<float, int>)(x => (int)x)), ("PointsToScreenPixelsY", (Func<float, int>)(y => (int)y)));
        Deck.Windows.Add(host);
        // The window collection reads the host's windows again, as the application has it do when
        // the host opens a window.
        var windows = ((IPresentation)Deck.Presentation).Windows;
        windows.GetType().GetMethod("Synchronize")!.Invoke(windows, null);
        Window = windows.Single();
        // A click on the slide's background: nothing is selected and the slide becomes the active one.
        Window.Unselect();
    }

    public HostDeck Deck { get; }

    public IDocumentWindow Window { get; }

    /// <summary>The shapes of the active slide with these ids, in slide order.</summary>
    public IObject[] Shapes(params int[] ids) => Window.ActiveSlide.Shapes.Where(x => ids.Contains(x.Id)).ToArray();

    public static PPT.Shape Box(int id, float left, float top, float width, float height) =>
        FakeHost.Create<PPT.Shape>(("Id", id), ("Name", "Box " + id), ("Type", (MSO.MsoShapeType)1),
            ("Left", left), ("Top", top), ("Width", width), ("Height", height));
}
