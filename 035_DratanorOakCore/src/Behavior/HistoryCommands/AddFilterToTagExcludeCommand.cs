/*
 * Defines a command that carries a page object key, a tag key and filters, and the handler that
 * adds those filters to the tag's exclude filters. The handler first copies the filters through
 * the injected unique cloner. It then wraps the copies in a tag process, wraps that in a process
 * aimed at the keyed page object, and runs the result on the command context.
 */
using System;
using System.Collections.Immutable;

using Dratanor.Foundation;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.TagProcesses;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class AddFilterToTagExcludeCommand
    {
        public AddFilterToTagExcludeCommand(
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

    public sealed class AddFilterToTagExcludeCommandHandler : ICommandHandler<AddFilterToTagExcludeCommand, ICommandContext>
    {
        private readonly IUniqueCloner<ImmutableArray<IFilter>> _uniqueCloner;

        public AddFilterToTagExcludeCommandHandler(
            IUniqueCloner<ImmutableArray<IFilter>> uniqueCloner)
        {
            // The cloner is needed on every Execute call, so a missing one fails here at
            // construction.
            if (uniqueCloner == null)
                throw new ArgumentNullException("uniqueCloner");

            _uniqueCloner = uniqueCloner;
        }

        public void Execute(AddFilterToTagExcludeCommand command, ICommandContext commandContext)
        {
            // The tag gets the copies returned by the cloner, not the filter instances held in the
            // command.
            var clonedFilters = _uniqueCloner.Clone(command.Filters);

            var addFilterProcess = new AddFiltersToTagExcludeProcess(command.TagKey, clonedFilters.ToFunctionalList());
            // The tag process is applied to the page object found by key, which is handled as an
            // IModifiablePageObject.
            var changePageObjectProcess = new ChangePageObjectProcess<IModifiablePageObject>(command.PageObjectKey, addFilterProcess);
            commandContext.Run(changePageObjectProcess);
        }
    }
}
