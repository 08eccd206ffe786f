/*
 * Runs two developer Debug commands through the window's command container. The first test places
 * a table and fakes the slide's Export to write the requested filter name into the target file. It
 * then runs the save command and finds the new test package by comparing the file names listed
 * before and after. Finally it checks the image and the saved project and deletes both files. The
 * second test runs the notification command and expects one notification of every
 * AppNotificationType, in declaration order.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Localization;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Testing;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.UI.Commands;
using Dratanor.Tests.PowerPoint;
using Dratanor.WebApi.Models;
using Xunit;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// The developer tab's Debug buttons through the window's command container, as the composed add-in
/// joins it.
/// </summary>
public sealed class DebugButtonTests
{
    [Fact]
    public void A_saved_render_is_listed_by_the_gallery_with_the_slides_image_and_the_projects_objects()
    {
        using var window = new ComposedWindow(LicenseCapability.Edit);
        // A table at a custom position with 2 by 2 empty embedded data gives the saved project
        // exactly one object to compare by key.
        var table = TableObject.Create(PageObjectKey.CreateUnique(), LocalizationInfo.Invariant)
            .WithPosition(CustomPositionDefinition.Create(100, 80, 400, 300))
            .WithData(new EmbeddedOverridableData(EmbeddedData.CreateEmpty(2, 2)));
        window.Pipeline.Push(new DictatePageObjectProcess(window.Page.Key, table).Resolve(window.Pipeline.LastResult.Project));
        // PowerPoint writes the slide's image where it is asked to.
        FakeHost.Of(window.Host.Deck.Slides.Single()).Members["Export"] = (Action<string, string, int, int>)((path, filter, _, _) => File.WriteAllText(path, filter));
        // The listing is taken before the command runs, so Except leaves only the package it
        // wrote; Single fails on none or several.
        var listed = RenderTestGenerator.GetTestFileNames().ToList();

        window.Commands.Bake(new SaveRenderTestDataFromProjectCommand()).Execute();

        // The gallery's items, as TestRenderGallery lists them, and the project its Insert reads (the
        // gallery itself is WPF, which cannot load here).
        var package = RenderTestGenerator.GetTestFileNames().Except(listed).Select(RenderTestGenerator.GetTestPackage).Single();
        // The finally block removes both files even when an assertion fails, so no test packages
        // are left behind for later runs.
        try
        {
            // The fake Export wrote the filter name as the file's content, so "PNG" shows which
            // format the slide image was asked for.
            Assert.Equal("PNG", File.ReadAllText(package.Image));
            var project = new RenderTestGenerator().GetProjectFromFile(package.ProjectFilePath);
            // A round trip through the project file keeps the table's key as the first page's only
            // object.
            Assert.Equal(table.Key, project.Document.Pages.First().Objects.Single().Key);
        }
        finally
        {
            File.Delete(package.ProjectFilePath);
            File.Delete(package.Image);
        }
    }

    [Fact]
    public void Show_notifications_pushes_one_notification_of_each_kind()
    {
        using var window = new ComposedWindow(LicenseCapability.Edit);
        window.UseNotifications();
        window.Activate();

        window.Commands.Bake(new ShowNotificationDebugCommand()).Execute();

        // Assert.Equal compares sequences, so the notifications must arrive in enum order, once
        // each, with no extras.
        Assert.Equal(Enum.GetValues<AppNotificationType>(), window.Interface.OfType<UINotificationOperation>().Select(x => x.Type));
    }
}
