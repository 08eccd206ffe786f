using System;

namespace Dratanor.Oak.Core.Behavior
{
    /// <summary>
    /// A command handler that remembers the command and the type of command.
    /// </summary>
    /// <typeparam name="TCommand">The command type.</typeparam>
    public sealed class HistoryBakedCommandHandler<TCommand> : ICommandHandler
    {
        #region Private Fields

        /// <summary>
        /// The command is stored as given with no null check, since TCommand may be a value type.
        /// </summary>
        private readonly TCommand _command;
        private readonly IHistoryCommandHandler<TCommand> _handler;
        private readonly IHistoryCommandProcessor _historyCommandProcessor;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="HistoryBakedCommandHandler{TCommand}"/> class.
        /// </summary>
        /// <param name="command">The command to remember.</param>
        /// <param name="handler">A handler that can handle the command type.</param>
        /// <param name="historyCommandProcessor">The command processor to execute the command on.</param>
        public HistoryBakedCommandHandler(TCommand command, IHistoryCommandHandler<TCommand> handler, IHistoryCommandProcessor historyCommandProcessor)
        {
            this._command = command;
            this._handler = handler ?? throw new ArgumentNullException(nameof(handler));
            this._historyCommandProcessor = historyCommandProcessor ?? throw new ArgumentNullException(nameof(historyCommandProcessor));
        }

        #endregion

        #region Methods
        /// <inheritdoc />
        public void Execute()
        {
            // The processor is handed the handler and the command, which leaves it in charge of
            // how the command is run and recorded.
            this._historyCommandProcessor.Execute(this._handler, this._command);
        }

        #endregion
    }
}
