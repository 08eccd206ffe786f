using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Behavior {
    /// <summary>
    /// Casts the command context to the inner context type and pushes the command down
    /// the inner chain. Useful for internal sub-commands.
    /// </summary>
    public sealed class CastContextCommandHandlerDecorator<
        TCommand,
        TCommandContext,
        TCommandInnerContext> :
        ICommandHandler<TCommand, TCommandContext>
        where TCommandContext : ICommandContext
        where TCommandInnerContext : ICommandContext {
        private readonly ICommandHandler<TCommand, TCommandInnerContext>
            _inner;

        public CastContextCommandHandlerDecorator(
            ICommandHandler<TCommand, TCommandInnerContext> inner) {
            _inner = inner;
        }


        /// <summary>
        /// The cast goes through object because the two context types have no static relation. It
        /// throws InvalidCastException when the runtime context is not TCommandInnerContext.
        /// </summary>
        public void Execute(TCommand command, TCommandContext commandContext) {
            _inner.Execute(command, (TCommandInnerContext)(object)commandContext);
        }
    }
}
