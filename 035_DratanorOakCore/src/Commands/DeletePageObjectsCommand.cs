using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Command to delete existing page objects from the project.
/// </summary>
public sealed class DeletePageObjectsCommand
{
    /// <summary>
    /// Gets the page objects that will be deleted.
    /// </summary>
    public IEnumerable<PageObjectKey> PageObjects { get; }

    /// <param name="pageObjects">Page objects that will be deleted.</param>
    /// <exception cref="ArgumentNullException"><paramref name="pageObjects"/> is <see langword="null"/>.</exception>
    public DeletePageObjectsCommand(IEnumerable<PageObjectKey> pageObjects)
    {
        // Only null is rejected. The sequence is stored as given, so a lazy sequence is enumerated
        // when the handler runs, not here.
        PageObjects = pageObjects ?? throw new ArgumentNullException(nameof(pageObjects));
    }
}

/// <summary>
/// Command handler to delete existing page objects.
/// </summary>
[VisualizeProgress]
[Analytics.TrackMetric("265ef193-5db5-4969-b076-66c9dc80123a")]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<DeletePageObjectsCommand, ICommandContext>))]
public sealed class DeletePageObjectsCommandHandler : ICommandHandler<DeletePageObjectsCommand, ICommandContext>
{
    /// <inheritdoc />
    public void Execute(DeletePageObjectsCommand command, ICommandContext ctx)
    {
        foreach (var pageObject in command.PageObjects)
        {
            // Each key goes through the single-object command, so data removal and deselection
            // apply per object. An empty sequence runs nothing.
            ctx.Execute(new DeletePageObjectCommand(pageObject));
        }
    }
}
