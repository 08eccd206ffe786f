namespace Dratanor.Oak.Core.Behavior
{
    /// <summary>
    /// A history command pattern object combining both encapsulation
    /// of history command processor and a command's data.
    /// </summary>
    /// <typeparam name="TCommand">The command reference type.</typeparam>
    public class HistoryCommandDecorator<TCommand>
    {
        /// <summary>
        /// Constructs a new instance of the <see cref="HistoryCommandDecorator{TCommand}"/>.
        /// </summary>
        /// <param name="historyCommandProcessor">The command processor encapsulated.</param>
        /// <param name="command">The command data.</param>
        public HistoryCommandDecorator(IHistoryCommandProcessor historyCommandProcessor, TCommand command)
        {
            this.HistoryCommandProcessor = historyCommandProcessor;
            this.Command = command;
        }

        /// <summary>
        /// Gets the command data.
        /// </summary>
        public TCommand Command { get; }

        /// <summary>
        /// Gets the command processor.
        /// </summary>
        public IHistoryCommandProcessor HistoryCommandProcessor { get; }
    }
}
