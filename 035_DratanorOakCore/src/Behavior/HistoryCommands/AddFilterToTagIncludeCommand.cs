/*
 * Defines a command with a page object key, a tag key and filters, and the handler that adds those
 * filters to the tag's include filters. The handler copies the filters with the injected unique
 * cloner and wraps the copies in a tag process. It nests that process inside a change process for
 * the keyed page object and runs it on the command context, in the same way the exclude handler
 * does.
 */
using System;
using System.Collections.Immutable;

using Dratanor.Foundation;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.TagProcesses;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class AddFilterToTagIncludeCommand
    {
        public AddFilterToTagIncludeCommand(
            PageObjectKey pageObjectKey,
            TagKey tagKey,
            ImmutableArray<IFilter> filters)
        {
            this.PageObjectKey = pageObjectKey;
            this.TagKey = tagKey;
            this.Filters = filters;
        }

        public ImmutableArray<IFilter> Filters { get; }

        public PageObjectKey PageObjectKey { get; }

        public TagKey TagKey { get; }
    }

    public sealed class AddFilterToTagIncludeCommandHandler : ICommandHandler<AddFilterToTagIncludeCommand, ICommandContext>
    {
        private readonly IUniqueCloner<ImmutableArray<IFilter>> _uniqueCloner;

        public AddFilterToTagIncludeCommandHandler(
            IUniqueCloner<ImmutableArray<IFilter>> uniqueCloner)
        {
            // The handler has no other way to get a cloner, so a null one is rejected here.
            if (uniqueCloner == null)
                throw new ArgumentNullException("uniqueCloner");

            _uniqueCloner = uniqueCloner;
        }

        public void Execute(AddFilterToTagIncludeCommand command, ICommandContext commandContext)
        {
            // Copies are made before anything runs, so the tag holds the cloner's results rather
            // than the command's own instances.
            var clonedFilters = _uniqueCloner.Clone(command.Filters);

            var addFilterProcess = new AddFiltersToTagIncludeProcess(command.TagKey, clonedFilters.ToFunctionalList());
            // The outer process picks the page object by key and applies the tag process to it.
            var changePageObjectProcess = new ChangePageObjectProcess<IModifiablePageObject>(command.PageObjectKey, addFilterProcess);
            commandContext.Run(changePageObjectProcess);
        }
    }
}
