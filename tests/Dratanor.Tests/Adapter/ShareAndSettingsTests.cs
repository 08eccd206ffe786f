using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Services;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI;
using Dratanor.Library;
using Dratanor.Library.Diagnostics;
using Dratanor.Library.IO;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.Templates;
using Dratanor.Oak.UI.Commands;
using Dratanor.Oak.UI.Interfaces;
using Dratanor.Oak.UI.ViewModels;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Tests.PowerPoint;
using Dratanor.WebApi.Models;
using SimpleInjector;
using Xunit;
using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;
using MSO = Microsoft.Office.Core;
using PPT = Microsoft.Office.Interop.PowerPoint;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// The ribbon's quick settings, share and slide template jobs through the window's command
/// container as the composed add-in builds it, over a host presentation of two slides of which
/// the second is selected.
/// </summary>
public sealed class ShareAndSettingsTests : IDisposable
{
    private readonly string _folder = Path.Combine(Path.GetTempPath(), "h32-" + Guid.NewGuid());
    private readonly List<string> _opened = new();
    private List<IUIOperation> _operations;

    public ShareAndSettingsTests() => Directory.CreateDirectory(_folder);

    public void Dispose() => Directory.Delete(_folder, recursive: true);

    [Fact]
    public async Task A_quick_settings_toggle_flips_the_switch_its_button_shows_and_back()
    {
        using var window = new ComposedWindow(LicenseCapability.Gantt);
        // The add-in loads the stored switches at start.
        await ((IPreloadable)window.Get<IRuntimeConfigurationSource>()).Preload(CancellationToken.None);
        var button = new ToggleMultiSelectionEnabledForNativeShapesFactory(window.Get<IConfiguration>(), new ElementIdProvider())
            .Create(new StatefulCommandOfficeActionFactory(window.Commands));
        var redrawn = new List<string>();
        using var subscription = button.Invalidated.Subscribe(redrawn.Add);
        redrawn.Clear();
        Assert.True(button.IsPressed);

        button.Click();
        Assert.False(button.IsPressed);
        Assert.False(window.Get<IRuntimeConfiguration>().IsEnabled("SmartSelectionForNativeShapes"));
        button.Click();

        Assert.True(button.IsPressed);
        Assert.True(window.Get<IRuntimeConfiguration>().IsEnabled("SmartSelectionForNativeShapes"));
        Assert.Equal(new[] { button.Id, button.Id }, redrawn);
    }

    [Fact]
    public void Exporting_the_selected_slides_writes_them_beside_the_presentation_and_shows_the_file()
    {
        using var window = TwoSlideWindow(LicenseCapability.TranslationCounts, out var copySlides);

        window.Commands.Bake(new StartExportSelectedSlidesPresetCommand()).Execute();

        // The hidden copy lost the first slide and was saved as the export; the copy's own file is gone.
        var exported = Path.Combine(_folder, "Deck (slide 2).pptx");
        Assert.Equal("slides 257", File.ReadAllText(exported));
        Assert.Equal(new[] { 257 }, copySlides.Select(x => x.SlideID));
        Assert.Equal(new[] { exported }, _opened);
        Assert.Equal(new[] { "Deck (slide 2).pptx", "Deck.pptx" }, Directory.GetFiles(_folder).Select(Path.GetFileName).Order());
    }

    [Fact]
    public void The_export_dialog_opens_on_the_selected_slides_and_exports_what_it_is_set_to()
    {
        using var window = TwoSlideWindow(LicenseCapability.TranslationCounts, out var copySlides);

        window.Commands.Bake(new StartExportDialogCommand("Export", ExportType.File, ExportMode.SelectedSlides, ExportFormat.PowerPoint, BakeSettings.NoChange)).Execute();
        var operation = Assert.IsType<UIWindowOperation>(Assert.Single(_operations));
        var dialog = Assert.IsType<ExportDialogVM>(operation.ContentCreator.CreateViewable().Viewable);
        Assert.Equal(("Export", "Deck (slide 2)", _folder, "2"), (operation.Title, dialog.FileName, dialog.FolderName, dialog.CustomSlides));

        dialog.IsPptEnabled = false;
        Assert.False(dialog.IsButtonEnabled);
        dialog.IsPdfEnabled = true;
        dialog.SelectedMode = dialog.Modes.Single(x => x.Value == ExportMode.Custom);
        dialog.CustomSlides = "1, 9";
        dialog.FileName = "Opening";
        Assert.True(dialog.IsButtonEnabled);
        dialog.ConfirmCommand.Execute(null);

        Assert.Equal("slides 256", File.ReadAllText(Path.Combine(_folder, "Opening.pdf")));
        Assert.Equal(new[] { Path.Combine(_folder, "Opening.pdf") }, _opened);
    }

    [Fact]
    public void A_slide_saved_as_a_template_from_its_menu_is_a_presentation_of_that_slide_in_the_template_folder()
    {
        using var window = TwoSlideWindow(LicenseCapability.Agenda200, out _);
        // Local template collections are switched on where the add-in is installed (its Configuration.xml).
        var flags = Path.Combine(_folder, "Configuration.xml");
        File.WriteAllText(flags, "<Configuration><TemplatesLocal>true</TemplatesLocal></Configuration>");
        window.Container.Options.AllowOverridingRegistrations = true;
        window.Container.RegisterInstance<IFeatureFlagConfiguration>(CompositeFeatureFlagConfiguration.Create(XmlSerializedConfiguration.Load(flags), new DefaultFeatureFlagConfiguration()));
        // The template repository as 007 registers it, over the user's content folder.
        window.Container.RegisterInstance(FakeHost.Create<IEnvironment>(("UserContentFolder", _folder)));
        window.Container.Register<XmlTemplateRepositoryFactory>(Lifestyle.Singleton);
        window.Container.Register<ITemplateRepository>(() => window.Container.GetInstance<XmlTemplateRepositoryFactory>().Load(), Lifestyle.Singleton);

        window.Commands.Bake(new ShowSaveSlideAsTemplatesCommand()).Execute();
        var dialog = Assert.IsType<SaveAsTemplateVM>(Assert.IsType<PopupWindowUiOperation>(Assert.Single(_operations)).CreateViewable());
        var closed = false;
        dialog.RequestClose.Add((_, _) => closed = true, false);
        dialog.Name = " Quarterly slide ";
        dialog.SaveCommand.Execute(null);

        // The user's template folder, the repository's one writable collection, holds the slide.
        Assert.Equal("Templates", Assert.Single(dialog.Options).Name);
        Assert.Equal("slides 257", File.ReadAllText(Path.Combine(_folder, "Templates", "Quarterly slide.pptx")));
        Assert.True(closed);
    }

    // A window of the composed add-in over a presentation saved in the test's folder, with a second slide that is
    // selected; the host opens a copy of it (its slides returned) when asked, and the window's interface and the
    // system's shell are stand-ins that record what they are asked to show. The export services are registered
    // as 004's and 007's registrators register them; ExportCommandHandler comes from the composition's generated list.
    private ComposedWindow TwoSlideWindow(LicenseCapability capabilities, out List<PPT.Slide> copySlides)
    {
        var window = new ComposedWindow(capabilities);
        var deck = window.Host.Deck;
        var second = HostDeck.Slide(257, 2);
        FakeHost.Of(second).Members["CustomLayout"] = deck.Layout;
        FakeHost.Of(second).Members["Tags"] = HostDeck.HostTags(new Dictionary<string, string>());
        deck.Slides.Add(second);
        var slides = ((IPresentation)deck.Presentation).Slides;
        slides.GetType().GetMethod("Synchronize")!.Invoke(slides, null);

        FakeHost.Of(deck.Host).Members["FullName"] = Path.Combine(_folder, "Deck.pptx");
        File.WriteAllText(Path.Combine(_folder, "Deck.pptx"), "the user's presentation");
        SavesItsSlides(deck.Host, deck.Slides);
        var copy = new HostDeck(HostDeck.Slide(256, 1), HostDeck.Slide(257, 2));
        foreach (var slide in copy.Slides)
            FakeHost.Of(slide).Members["Delete"] = (Action)(() => copy.Slides.Remove(slide));
        SavesItsSlides(copy.Host, copy.Slides);
        FakeHost.Of(copy.Host).Members["Close"] = () => { };
        copySlides = copy.Slides;
        FakeHost.Of(deck.HostApplication.Presentations).Members["Open"] =
            (Func<string, MSO.MsoTriState, MSO.MsoTriState, MSO.MsoTriState, PPT.Presentation>)((_, _, _, _) => copy.Host);

        // The second slide is the one selected.
        FakeHost.Of(deck.Windows.Single().Selection).Members["SlideRange"] =
            () => FakeHost.Create<PPT.SlideRange>(("Item", new List<PPT.Slide> { second }), ("Count", 1));
        window.Host.Window.Unselect();

        var container = window.Container;
        _operations = window.Interface;
        container.RegisterInstance(FakeHost.Create<IOsProcessManager>(("Start", (Func<string, IOsProcess>)(path => { _opened.Add(path); return null; }))));
        container.RegisterInstance(FakeHost.Create<Dratanor.PowerPoint.Augmentation.IApplication>(("Presentations", deck.Presentations)));
        container.Register<IPresentationExport, PresentationExport>(Lifestyle.Singleton);
        container.Register<IExportFileFactory, ExportFileFactory>(Lifestyle.Singleton);
        container.Register<IExportErrorHandler, ExportErrorHandler>(Lifestyle.Singleton);
        container.Register<IBakingOven, BakingOven>(Lifestyle.Singleton);
        container.Register<IEmailGenerator, OutlookEmailGenerator>(Lifestyle.Singleton);
        return window;
    }

    // The host saves a copy of a presentation as a file that names its slides.
    private static void SavesItsSlides(PPT.Presentation presentation, List<PPT.Slide> slides) =>
        FakeHost.Of(presentation).Members["SaveCopyAs"] = (Action<string, PPT.PpSaveAsFileType, MSO.MsoTriState>)((path, _, _) =>
            File.WriteAllText(path, "slides " + string.Join(" ", slides.Select(x => x.SlideID))));
}
