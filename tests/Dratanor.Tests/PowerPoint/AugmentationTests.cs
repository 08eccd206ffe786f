/*
 * Builds a host presentation out of FakeHost proxies (one design holding one master and one
 * layout, the given slides, a window list and a tag table), starts the core application services
 * over it and wraps the result in the augmented PresentationCollection. Tests then change the
 * host's lists directly and check what the augmented layer reports after it synchronizes. The
 * first test swaps a host shape and forces a shape synchronization to see the removed and inserted
 * events and the wrapper kinds. The second adds a window in slide master view and synchronizes the
 * window collection to check the kind of pane wrapped.
 */
using System.Drawing;
using System.Reactive.Linq;
using Dratanor.ManagedWin32;
using Dratanor.Office;
using Dratanor.Office.Augmentation.Services;
using Dratanor.PowerPoint;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.PowerPoint.Augmentation.EventArguments;
using Dratanor.PowerPoint.Augmentation.Services;
using Xunit;
using MSO = Microsoft.Office.Core;
using PPT = Microsoft.Office.Interop.PowerPoint;
using Presentation = Dratanor.PowerPoint.Augmentation.Presentation;
using IPresentation = Dratanor.PowerPoint.Augmentation.IPresentation;
using IShape = Dratanor.PowerPoint.Augmentation.IShape;
using System.Reflection;

namespace Dratanor.Tests.PowerPoint;

/// <summary>
/// A host presentation of one master with one layout, the given slides and tags kept in a table
/// (names upper-cased, as the host keeps them), wrapped by the core and then the augmented layer.
/// </summary>
internal sealed class HostDeck : IWin32Api, IMachineIdentification
{
    /// <summary>
    /// One TestServices object fills all four service parameters of ApplicationServices and also
    /// serves as the thread gateway, so its Released and Handled lists gather everything the core
    /// reports.
    /// </summary>
    public readonly TestServices Services = new();
    /// <summary>
    /// Shared with the host's Tags proxy made by HostTags, which stores every key upper-cased.
    /// </summary>
    public readonly Dictionary<string, string> Tags = new();
    /// <summary>
    /// The same list backs both Item and Count of the host's Slides collection, so adding or
    /// removing here changes what the host reports without building the deck again.
    /// </summary>
    public readonly List<PPT.Slide> Slides = new();
    /// <summary>
    /// Empty at construction; a test adds windows here and then has the window collection read
    /// them.
    /// </summary>
    public readonly List<PPT.DocumentWindow> Windows = new();
    public readonly PPT.CustomLayout Layout;
    public readonly PPT.Presentation Host;
    /// <summary>
    /// Read through a delegate on each call to the host's Final property, so changing it after
    /// construction changes what the host reports.
    /// </summary>
    public bool Final;
    /// <summary>
    /// Counts calls to the host application's StartNewUndoEntry.
    /// </summary>
    public int UndoEntries;

    public HostDeck(params PPT.Slide[] slides)
    {
        Slides.AddRange(slides);
        // The list is captured by the master's CustomLayouts before the layout exists, because the
        // layout in turn refers to the design.
        var layouts = new List<PPT.CustomLayout>();
        var design = FakeHost.Create<PPT.Design>(("SlideMaster", FakeHost.Create<PPT.Master>(
            ("CustomLayouts", FakeHost.Create<PPT.CustomLayouts>(("Item", layouts), ("Count", layouts))), ("Guides", Empty<PPT.Guides>()))));
        Layout = FakeHost.Create<PPT.CustomLayout>(("Design", design), ("Shapes", Empty<PPT.Shapes>()), ("Guides", Empty<PPT.Guides>()));
        layouts.Add(Layout);
        // Slides made by Slide carry no CustomLayout, so each one given is pointed at the single
        // layout here.
        foreach (var slide in slides)
            FakeHost.Of(slide).Members["CustomLayout"] = Layout;
        Host = FakeHost.Create<PPT.Presentation>(("Name", "Deck.pptx"),
            ("Slides", FakeHost.Create<PPT.Slides>(("Item", Slides), ("Count", Slides))),
            ("Designs", FakeHost.Create<PPT.Designs>(("Item", new List<PPT.Design> { design }), ("Count", 1))),
            ("Windows", FakeHost.Create<PPT.DocumentWindows>(("Item", Windows), ("Count", Windows))),
            ("Guides", Empty<PPT.Guides>()), ("ExtraColors", Empty<PPT.ExtraColors>()), ("SectionProperties", Empty<PPT.SectionProperties>()),
            ("PageSetup", FakeHost.Create<PPT.PageSetup>(("SlideWidth", 960f), ("SlideHeight", 540f))),
            ("Final", () => Final),
            ("Tags", HostTags(Tags)));
        // ActiveWindow is a delegate that throws; FakeHost unwraps the TargetInvocationException,
        // so a caller sees the COMException itself.
        var application = FakeHost.Create<PPT.Application>(
            ("ActiveWindow", (Func<PPT.DocumentWindow>)(() => throw new System.Runtime.InteropServices.COMException("No window."))),
            ("Presentations", FakeHost.Create<PPT.Presentations>(("Item", new List<PPT.Presentation> { Host }), ("Count", 1))),
            ("StartNewUndoEntry", (Action)(() => UndoEntries++)));
        HostApplication = application;
        var core = new ApplicationServices(Services, Services, Services, Services).Start(application);
        // The collection's constructor is internal: the application that calls it needs a WPF dispatcher.
        Presentations = (PresentationCollection)Activator.CreateInstance(typeof(PresentationCollection), BindingFlags.Instance | BindingFlags.NonPublic, null,
            new object[] { () => core.Presentations, Services, this, this }, null);
        // The host lists exactly one presentation, so Single yields its augmented wrapper and
        // throws if the collection holds any other count.
        Presentation = (Presentation)Presentations.Single();
    }

    public PresentationCollection Presentations { get; }

    /// <summary>The host application, whose presentations a test can open more of.</summary>
    public PPT.Application HostApplication { get; }

    public Presentation Presentation { get; }

    /// <summary>
    /// Count is a plain 0 and Item reads an empty list, so any indexed read fails rather than
    /// returning an item.
    /// </summary>
    public static T Empty<T>() where T : class => FakeHost.Create<T>(("Item", new List<object>()), ("Count", 0));

    /// <summary>
    /// Add upper-cases the name and Item looks it up upper-cased, returning "" when absent:
    /// Add("Owner", "x") stores "OWNER", and Item("owner") then returns "x".
    /// </summary>
    public static PPT.Tags HostTags(Dictionary<string, string> tags) => FakeHost.Create<PPT.Tags>(
        ("Add", (Action<string, string>)((name, value) => tags[name.ToUpperInvariant()] = value)),
        ("Item", (Func<string, string>)(name => tags.TryGetValue(name.ToUpperInvariant(), out var value) ? value : "")));

    public static PPT.Shape Shape(int id, MSO.MsoShapeType type) =>
        FakeHost.Create<PPT.Shape>(("Id", id), ("Name", "Shape " + id), ("Type", type));

    /// <summary>
    /// The shapes are copied into a list of their own, which ShapesOf hands back so a test can
    /// change the slide's shapes in place.
    /// </summary>
    public static PPT.Slide Slide(int id, int index, params PPT.Shape[] shapes)
    {
        var hostShapes = shapes.ToList();
        return FakeHost.Create<PPT.Slide>(("SlideID", id), ("SlideIndex", index), ("Name", "Slide" + id),
            ("Shapes", FakeHost.Create<PPT.Shapes>(("Item", hostShapes), ("Count", hostShapes))));
    }

    /// <summary>
    /// Returns the very list that the slide's Shapes Item and Count read.
    /// </summary>
    public static List<PPT.Shape> ShapesOf(PPT.Slide slide) => (List<PPT.Shape>)FakeHost.Of(slide.Shapes).Members["Item"];

    public IThreadContextGateway Gateway => Services;
    /// <summary>
    /// The input streams never emit, so no mouse or window events reach the augmented layer.
    /// </summary>
    public IObservable<IMouseEvent> MouseEvents => Observable.Never<IMouseEvent>();
    public IObservable<IWindowEvent> WindowEvents => Observable.Never<IWindowEvent>();
    public bool ActivateWindow(IntPtr hwnd) => true;
    public IntPtr GetParentWindow(IntPtr hwnd) => hwnd;
    public Rectangle GetWindowBounds(IntPtr hwnd) => Rectangle.Empty;
    public Identifier Identifier { get; } = Identifier.Generate("test machine");
}

public class AugmentationTests
{
    [Fact]
    public void SlidesAndShapesAreWrappedByKindAndHostChangesAreReportedOnSynchronize()
    {
        var title = HostDeck.Shape(1, (MSO.MsoShapeType)1);
        var deck = new HostDeck(HostDeck.Slide(256, 1, title, HostDeck.Shape(2, MSO.MsoShapeType.msoTable)));
        var slide = ((IPresentation)deck.Presentation).Slides.Single();
        var inserted = new List<IObject>();
        var removed = new List<IObject>();
        slide.Shapes.Inserted.Add((_, e) => inserted.Add(e.Shape), false);
        slide.Shapes.Removed.Add((_, e) => removed.Add(e.Shape), false);
        var kept = slide.Shapes.First();

        var shapes = HostDeck.ShapesOf(deck.Slides[0]);
        shapes.RemoveAt(0);
        shapes.Add(HostDeck.Shape(3, MSO.MsoShapeType.msoTable));
        slide.Shapes.ForceSynchronize();

        // The augmented index is zero-based: the host slide's SlideIndex 1 reads back as 0.
        Assert.Equal((0, 256, "Slide256"), (slide.Index, slide.Id, slide.Name));
        Assert.IsAssignableFrom<IShape>(kept);
        // The wrapper taken before the change is the same instance reported as removed once host
        // shape 1 is gone.
        Assert.Same(kept, Assert.Single(removed));
        // Shape 3 was added as a table, so the inserted wrapper implements ITable.
        Assert.Equal(3, Assert.IsAssignableFrom<ITable>(Assert.Single(inserted)).Id);
        // The remaining shapes follow the host list's order after removing its first entry and
        // appending one.
        Assert.Equal(new[] { 2, 3 }, slide.Shapes.Select(x => x.Id));
    }

    [Fact]
    public void AWindowInSlideMasterViewShowsASlideMasterPaneNotAHandoutMasterPane()
    {
        const int SlideMasterView = 2;
        var deck = new HostDeck(HostDeck.Slide(256, 1));
        var pane = FakeHost.Create<PPT.Pane>(("ViewType", (PPT.PpViewType)SlideMasterView));
        deck.Windows.Add(FakeHost.Create<PPT.DocumentWindow>(("HWND", 4711), ("ViewType", (PPT.PpViewType)SlideMasterView), ("ActivePane", pane),
            ("Panes", FakeHost.Create<PPT.Panes>(("Item", new List<PPT.Pane> { pane }), ("Count", 1)))));
        // The window collection reads the host's windows again, as the application has it do when the host opens a window.
        var windows = ((IPresentation)deck.Presentation).Windows;
        // GetMethod without binding flags finds only a public method; a null argument array means
        // Synchronize takes no parameters.
        windows.GetType().GetMethod("Synchronize")!.Invoke(windows, null);

        var shown = Assert.Single(windows.Single().ActiveView.Panes);
        Assert.IsAssignableFrom<ISlideMasterPane>(shown);
        Assert.False(shown is IHandoutMasterPane);
    }
}
