/*
 * Pairs a command with the history processor that should run it, and adapts a history handler so
 * an ordinary command container can dispatch that pair. The container calls Decorate(h) at
 * registration to get a handler for the pair type, and Decorate(p, c) when baking a command. When
 * the pair reaches that handler, Execute hands the wrapped history handler and the inner command
 * to the processor carried in the pair.
 */
using System;
using System.Runtime.CompilerServices;

namespace Dratanor.Oak.Core.Behavior
{
    public static class HistoryCommandDecorator
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public static HistoryCommandDecorator<TCommand> Decorate<TCommand>(
            IHistoryCommandProcessor p, TCommand c)
        {
            // The pair carries the processor itself, so the handler built by the other overload
            // needs no processor of its own.
            return new HistoryCommandDecorator<TCommand>(p, c);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ICommandHandler<HistoryCommandDecorator<TCommand>> Decorate<TCommand>(
            IHistoryCommandHandler<TCommand> h)
        {
            return new HistoryCommandHandlerDecorator<TCommand>(h);
        }
    }

    public class HistoryCommandHandlerDecorator<TCommand> : ICommandHandler<HistoryCommandDecorator<TCommand>>
    {
        private readonly IHistoryCommandHandler<TCommand> _historyCommandHandler;

        public HistoryCommandHandlerDecorator(IHistoryCommandHandler<TCommand> historyCommandHandler)
        {
            // A null handler fails here at construction rather than later inside Execute.
            _historyCommandHandler = historyCommandHandler ?? throw new ArgumentNullException(nameof(historyCommandHandler));
        }

        public void Execute(HistoryCommandDecorator<TCommand> command)
        {
            // Only the inner command reaches the processor; the pair is unwrapped at this point.
            command.HistoryCommandProcessor.Execute(_historyCommandHandler, command.Command);
        }
    }
}
