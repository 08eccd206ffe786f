/*
 * Merges a loaded project into the current one. The pipeline's latest project keeps its document
 * and first page, which takes the loaded project's first-page objects and settings. Resources and
 * data services come wholly from the loaded project, and the result is pushed back into the
 * pipeline.
 */
using System.Linq;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;

[TrackMetric("8a3a9fe2-3915-4bc6-ad37-170a728c08f3")]
[VisualizeProgress]
public sealed class LoadProjectCommandHandler : ICommandHandler<LoadProjectCommand, ICommandContext>
{
    private readonly IProjectPipeline _projectPipeline;

    public LoadProjectCommandHandler(IProjectPipeline projectPipeline)
    {
        _projectPipeline = projectPipeline;
    }

    public void Execute(LoadProjectCommand command, ICommandContext ctx)
    {
        var project = command.project;

        var sourceProject = _projectPipeline.LastInput;

        // Only the first page of each project is read, so both documents need at least one page.
        var firstPage = sourceProject.Document.Pages.First();
        var targetPage = project.Document.Pages.First();

        var pageObjects = targetPage.Objects;

        sourceProject = sourceProject
            .WithDocument(sourceProject.Document.ReplacePage(firstPage
                .WithObjects(pageObjects)
                .WithSettings(targetPage.Settings)))
            .WithResources(project.Resources)
            .WithDataServices(project.DataServices);

        _projectPipeline.Push(sourceProject);
    }
}
