/*
 * Exercises PresentationExport with the real BakingOven and FileSystem over FakeHost
 * presentations. Tags builds a tag table backed by a list, so deletions can be read back.
 * Presentation and Slide record saves, PDF exports, closing and deleting in the shared _calls log.
 * Export wires in a fake application whose Presentations.Open records the path and window flag and
 * returns the given copy, and a progress recorder that collects every reported value. Each test
 * runs Prepare, then Save, inside a using block, and checks the log once the prepared export is
 * disposed.
 */
using System.Collections.Immutable;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting;
using Dratanor.Library.IO;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Tests.PowerPoint;
using Xunit;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// Export as the add-in composes it: the presentation export with the baking oven and the real file
/// system, over presentations that stand in for PowerPoint's.
/// </summary>
public sealed class ExportTests
{
    /// <summary>
    /// An ordered log of host calls. xUnit creates a new test class instance for each test, so
    /// every test starts with an empty log.
    /// </summary>
    private readonly List<string> _calls = new();
    private readonly FileSystem _fileSystem = new();

    /// <summary>A tag table as the host keeps it: names in order, deleted by name.</summary>
    private static (ITags Tags, List<string> Names) Tags(params string[] names)
    {
        var list = names.ToList();
        // Count is a lambda, so it reflects deletions. DeleteByName removes the first entry with
        // that name.
        var tags = FakeHost.Create<ITags>(("Count", () => list.Count),
            ("GetNameByIndex", (Func<int, string>)(i => list[i])),
            ("DeleteByName", (Action<string>)(n => list.Remove(n))));
        return (tags, list);
    }

    private IPresentation Presentation(string name, IEnumerable<ISlide> slides, ITags tags) =>
        FakeHost.Create<IPresentation>(("Tags", tags),
            ("Slides", FakeHost.Create<ISlideCollection>(("GetEnumerator", () => slides.GetEnumerator()))),
            ("SaveCopyAs", (Action<string>)(path => { _calls.Add($"{name} saved"); File.WriteAllText(path, name); })),
            ("SavePdfCopyAs", (Action<string>)(path => _calls.Add($"{name} PDF {Path.GetFileName(path)}"))),
            ("Close", () => _calls.Add($"{name} closed")));

    private ISlide Slide(string name, ITags slideTags, ITags shapeTags) =>
        FakeHost.Create<ISlide>(("Tags", slideTags),
            ("Shapes", FakeHost.Create<IObjectCollection>(("GetEnumerator", () =>
                new[] { FakeHost.Create<IObject>(("Tags", shapeTags)) }.AsEnumerable().GetEnumerator()))),
            ("Delete", () => _calls.Add($"{name} deleted")));

    private PresentationExport Export(IPresentation copy, List<string> openedPaths, List<double> progress)
    {
        // Whatever path is opened, the same copy is returned. The withWindow flag decides whether
        // the log says hidden or in a window.
        var presentations = FakeHost.Create<IPresentationCollection>(("Open", (Func<string, bool, bool, bool, IPresentation>)((path, readOnly, untitled, withWindow) =>
        {
            openedPaths.Add(path);
            _calls.Add(withWindow ? "opened in a window" : "opened hidden");
            return copy;
        })));
        var recording = FakeHost.Create<IProgressRecording>(("Report", (Action<ProgressState>)(p => progress.Add(p.Progress))));
        return new PresentationExport(FakeHost.Create<IApplication>(("Presentations", presentations)), new BakingOven(), _fileSystem,
            FakeHost.Create<IProgressRecorder>(("Record", () => recording)));
    }

    [Fact]
    public void SelectedSlidesAreExportedBakedAsPdfFromAHiddenCopyThatIsThenRemoved()
    {
        // Each tag list starts with the add-in's tags, which the export must remove, and ends with
        // tags that must be kept.
        var (slideTags, slideTagNames) = Tags("GRUNT_PAGE", "Author");
        var (shapeTags, shapeTagNames) = Tags("GRUNT_OBJECT", "GRUNT_OBJECT_1", "Legend");
        var (deckTags, deckTagNames) = Tags("GruntProject", "Theme");
        var copy = Presentation("copy", new[] { Slide("slide 1", slideTags, shapeTags), Slide("slide 2", Tags().Tags, Tags().Tags) }, deckTags);
        var original = Presentation("original", Array.Empty<ISlide>(), Tags().Tags);
        var opened = new List<string>();
        var progress = new List<double>();
        var export = Export(copy, opened, progress);
        var pdf = Path.Combine(Path.GetTempPath(), $"export-{Guid.NewGuid()}.pdf");

        // Slide numbers 1 and 7 are requested, but only slide 1 exists, so slide 2 is the one left
        // out.
        using (var prepared = export.Prepare(original, ExportFormat.PDF, ImmutableHashSet.Create(1, 7), BakeSettings.Bake))
        {
            export.Save(prepared, new PdfFile(pdf), OverwriteInstruction.ThrowOnFileExists);
        }

        // Only the slide left out is deleted (index 7 is no slide), the add-in's tags go from slides,
        // shapes and the presentation, and the copy is closed and its file deleted.
        Assert.Equal(new[] { "original saved", "opened hidden", "slide 2 deleted", "copy PDF " + Path.GetFileName(pdf), "copy closed" }, _calls);
        Assert.Equal(new[] { "Author" }, slideTagNames);
        Assert.Equal(new[] { "Legend" }, shapeTagNames);
        Assert.Equal(new[] { "Theme" }, deckTagNames);
        // The last reported progress is 1.0, so the export reports itself complete.
        Assert.Equal(1.0, progress.Last());
        // The copy's file, whose path was recorded by Open, is gone after disposal.
        Assert.False(File.Exists(opened.Single()));
    }

    [Fact]
    public void AnUnchangedExportSavesTheOpenPresentationItselfAndRefusesToOverwriteWhenAskedTo()
    {
        var original = Presentation("original", Array.Empty<ISlide>(), Tags().Tags);
        // No copy is given, since an unchanged PowerPoint export is expected to open none.
        var export = Export(null, new List<string>(), new List<double>());
        // GetTempFileName creates an empty file, so the target already exists for the first save.
        var existing = Path.GetTempFileName();
        try
        {
            using (var prepared = export.Prepare(original, ExportFormat.PowerPoint))
            {
                // With the file present, ThrowOnFileExists fails with an IOException and Overwrite
                // then succeeds.
                Assert.Throws<IOException>(() => export.Save(prepared, new PowerPointFile(existing), OverwriteInstruction.ThrowOnFileExists));
                export.Save(prepared, new PowerPointFile(existing), OverwriteInstruction.Overwrite);
            }

            // No copy was opened, and the user's presentation stays open.
            Assert.Equal(new[] { "original saved" }, _calls);
            // The content "original" shows that the open presentation's own copy was written.
            Assert.Equal("original", File.ReadAllText(existing));
        }
        finally
        {
            File.Delete(existing);
        }
    }
}
