/*
 * Runs history command handlers against one session and one history stack. Each call to Execute
 * builds a fresh context for the handler to work through.
 */
using Dratanor.History;
using System;

namespace Dratanor.Oak.Core.Behavior
{
    internal sealed class HistoryCommandProcessor : IHistoryCommandProcessor
    {
        private readonly HistoryStack _historyStack;
        private readonly Session _session;

        public HistoryCommandProcessor(Session session, HistoryStack historyStack)
        {
            _session = session ?? throw new ArgumentNullException(nameof(session));
            _historyStack = historyStack ?? throw new ArgumentNullException(nameof(historyStack));
        }

        internal HistoryStack History => _historyStack;

        public void Execute<TCommand>(IHistoryCommandHandler<TCommand> handler, TCommand command)
        {
            // Only the handler is checked; a null command is passed on to the handler as it is.
            if (handler == null)
                throw new ArgumentNullException(nameof(handler));

            // Every call gets a new context over the same session and stack, so state carries
            // between commands only through those two objects.
            IHistoryCommandContext ctx = new HistoryCommandContext(_session, _historyStack);
            handler.Execute(command, ctx);
        }
    }
}
