/*
 * Moves several page objects at once by mapping each page object key to a new position definition.
 * The handler skips an empty map. Otherwise it runs one visitor over the project that looks each
 * page object up in the map, gives matches their new position, and leaves the rest as they are.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands {
    public sealed class SetMultiplePositionHistoryCommand {

        public SetMultiplePositionHistoryCommand(ImmutableDictionary<PageObjectKey, IPositionDefinition> positions) {
            Positions = positions ?? throw new ArgumentNullException(nameof(positions));
        }

        public ImmutableDictionary<PageObjectKey, IPositionDefinition> Positions { get; }
    }

    public sealed class SetMultiplePositionHistoryCommandHandler : IHistoryCommandHandler<SetMultiplePositionHistoryCommand> {

        public void Execute(SetMultiplePositionHistoryCommand command, IHistoryCommandContext ctx) {
            if (command.Positions.Count == 0) {
                return;
            }

            var process = new Process(command.Positions);

            ctx.Run(process);
        }

        private class Process : ProjectVisitorProcess {

            public Process(ImmutableDictionary<PageObjectKey, IPositionDefinition> positions) {
                Positions = positions ?? throw new ArgumentNullException(nameof(positions));
            }

            public ImmutableDictionary<PageObjectKey, IPositionDefinition> Positions {
                get;
            }

            protected override IPageObject VisitPageObject(IPageObject pageObject) {
                // The lookup is by key, so a map with two keys changes only those two objects in a
                // single pass, and a key with no matching page object has no effect.
                if (!Positions.TryGetValue(pageObject.Key, out var position)) {
                    return pageObject;
                }

                return pageObject.WithPosition(position);
            }
        }
    }
}
