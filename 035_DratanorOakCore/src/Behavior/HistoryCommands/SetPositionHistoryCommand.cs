/*
 * Moves one page object to a new position definition. The handler builds a private visitor process
 * that holds the key and position. During a walk of the project, the visitor returns each page
 * object whose key differs unchanged and swaps in the new position for the match via WithPosition.
 */
using System;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands {
    public sealed class SetPositionHistoryCommand {

        public SetPositionHistoryCommand(PageObjectKey pageObjectKey, IPositionDefinition position) {
            // The position must be non-null, while the key is stored without a check.
            Position = position ?? throw new ArgumentNullException(nameof(position));
            PageObjectKey = pageObjectKey;
        }

        public PageObjectKey PageObjectKey { get; }
        public IPositionDefinition Position { get; }



    }



    public sealed class SetPositionHistoryCommandHandler : IHistoryCommandHandler<SetPositionHistoryCommand> {

        public void Execute(SetPositionHistoryCommand command, IHistoryCommandContext ctx) {
            var process = new Process(command.PageObjectKey, command.Position);

            ctx.Run(process);
        }

        private class Process : ProjectVisitorProcess {

            public Process(PageObjectKey pageObjectKey, IPositionDefinition position) {
                _pageObjectKey = pageObjectKey;
                _position = position;
            }

            protected override IPageObject VisitPageObject(IPageObject pageObject) {
                // If no page object carries the key, this method returns every object as it was
                // and throws nothing.
                if (pageObject.Key != _pageObjectKey) {
                    return pageObject;
                }

                return pageObject.WithPosition(_position);
            }

            private readonly PageObjectKey _pageObjectKey;
            private readonly IPositionDefinition _position;
        }
    }
}
