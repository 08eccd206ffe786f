/*
 * Saves one page object as a named template. ExecuteAsync validates the name first. Save then
 * finds the target crate among the repository's current owners, builds template data from the
 * pipeline's last input project, and passes both to the template saver. Any failure other than a
 * UserViewableException is wrapped in a generic user-facing one.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Content;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Templates;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("9db0e553-73df-402e-bd65-45cde6ffa289")]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SavePageObjectAsTemplateCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SavePageObjectAsTemplateCommandHandler : IAsyncCommandHandler<SavePageObjectAsTemplateCommand, ICommandContext>
{
    private readonly IPageObjectResourceDataFactory _pageObjectResourceDataFactory;
    private readonly IProjectPipeline _pipeline;
    private readonly ITemplateRepository _templateRepository;
    private readonly ITemplateSaver _templateSaver;

    /// <summary>
    /// Dependencies are stored without null checks.
    /// </summary>
    public SavePageObjectAsTemplateCommandHandler(
        IProjectPipeline pipeline, 
        IPageObjectResourceDataFactory pageObjectResourceDataFactory, 
        ITemplateSaver templateSaver, 
        ITemplateRepository templateRepository)
    {
        _pipeline = pipeline;
        _pageObjectResourceDataFactory = pageObjectResourceDataFactory;
        _templateSaver = templateSaver;
        _templateRepository = templateRepository;
    }

    private async Task Save(PageObjectKey pageObjectKey, string name, ICrateKey crateKey)
    {
        // Searches every owner's crates and takes the first crate whose key equals the requested
        // one; when none matches it throws, and ExecuteAsync turns that into the generic save
        // error.
        var target = _templateRepository.CurrentOwners
            .SelectMany(x => x.Crates)
            .FirstOrDefault(x => x.Key.Equals(crateKey))
            ?? throw new InvalidOperationException("Template source not found.");

        // Uses the most recent project fed to the pipeline as the source for the template data.
        var project = _pipeline.LastInput;
        var resourceData = _pageObjectResourceDataFactory.CreateTemplate(project, pageObjectKey);
        await _templateSaver.Save(name, resourceData, target);
    }

    public async Task ExecuteAsync(SavePageObjectAsTemplateCommand command, ICommandContext ctx)
    {
        var name = command.Name;
        // Only null and empty names are rejected here; a name made of spaces passes on to the
        // saver.
        if (string.IsNullOrEmpty(name))
        {
            throw new UserViewableException(
                Guid.Parse("{2be456f8-08e3-431e-bf1d-456b49530f79}"),
                "Template name must be set and cannot be empty.",
                "Failed to save template",
                false);
        }

        try
        {
            await Save(command.PageObjectKey, name, command.CrateKey);
        }
        catch (UserViewableException)
        {
            // Errors that are already user-facing keep their own message.
            throw;
        }
        catch (Exception ex)
        {
            // Everything else, including the missing-crate error, becomes one generic error that
            // keeps the original exception as its inner exception.
            throw new UserViewableException(
                Guid.Parse("{C81C685C-37D5-497B-8797-3F6358C85897}"),
                "An unknown error occurred while saving template file(s). Please contact support",
                "Failed to save template",
                true,
                ex,
                false,
                false);
        }
    }
}
