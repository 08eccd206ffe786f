/*
 * Replaces a table object's tag collection by running a project visitor through the history
 * context. The visitor returns every page object with another key unchanged, and for the matching
 * one returns a new table object that carries the command's tags.
 */
using System;
using Dratanor.Oak.Core.DocumentModel;
using JetBrains.Annotations;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class SetTableObjectTagCollectionHistoryCommandHandler :
        IHistoryCommandHandler<SetTableObjectTagCollectionHistoryCommand>
    {
        public void Execute(SetTableObjectTagCollectionHistoryCommand command, IHistoryCommandContext ctx)
        {
            ctx.Run(new Process(command));
        }

        private class Process : ProjectVisitorProcess
        {
            private readonly SetTableObjectTagCollectionHistoryCommand _command;

            public Process(SetTableObjectTagCollectionHistoryCommand command)
            {
                _command = command;
            }

            [NotNull]
            protected override IPageObject VisitPageObject([NotNull] IPageObject pageObject)
            {
                if (pageObject.Key != _command.PageObjectKey)
                {
                    return pageObject;
                }

                // A page object with the matching key that is not a TableObject is treated as an
                // error, so the process throws InvalidOperationException instead of skipping it.
                if (!(pageObject is TableObject tableObject))
                {
                    throw new InvalidOperationException();
                }

                return tableObject.WithTagCollection(_command.TagCollection);
            }
        }
    }
}
