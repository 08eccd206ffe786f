using System.Linq;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.TagProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// A command to remove a tag from a given graphical object on the owning page.
    /// </summary>
    public sealed class RemoveTagCommand
    {
        /// <summary>
        /// Initializes a new instance of <see cref="RemoveTagCommand"/>.
        /// </summary>
        public RemoveTagCommand(PageObjectKey pageObjectKey, TagKey tagKey)
        {
            // Neither key is checked for null here, although the documentation requires both.
            PageObjectKey = pageObjectKey;
            TagKey = tagKey;
        }

        /// <summary>
        /// Gets the key for the graphical object that hosts a tag. It may not be null.
        /// </summary>
        public PageObjectKey PageObjectKey { get; }

        /// <summary>
        /// Gets the key for the tag that are going to be removed. It may not be null.
        /// </summary>
        public TagKey TagKey { get; }
    }

    /// <summary>
    /// Handles the removal of a tag from a page object.
    /// </summary>
    [RequiredLicenseCapability(LicenseCapability.EditData)]
    [TrackMetric("047e2ff0-990d-4c59-a17b-43f4c33ca621")]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<RemoveTagCommand, ICommandContext>))]
    public sealed class RemoveTagCommandHandler : ICommandHandler<RemoveTagCommand, ICommandContext>
    {
        /// <summary>
        /// Handles the command to remove a tag from a graphical object.
        /// </summary>
        /// <param name="command">The command that triggered this event.</param>
        /// <param name="ctx">The command execution context.</param>
        public void Execute(RemoveTagCommand command, ICommandContext ctx)
        {
            // The process that will undertake the actual operation involved in removing the tag.
            var cellProcess = new RemoveTagProcess(command.TagKey);

            // Applies the tag removal to the page object that hosts the tag.
            var extractProcess = new ChangePageObjectProcess<IModifiablePageObject>(command.PageObjectKey, cellProcess);

            // Runs the created process in the command execution context.
            ctx.Run(extractProcess);
        }
    }
}
