using Dratanor.Oak.Core.Positioning;
using System;
using System.Windows.Input;

namespace Dratanor.Oak.Core.Behavior
{
    /// <summary>
    /// A container for an association between a routed command and a handler for the corresponding parameterized content.
    /// </summary>
    public struct RoutedCommandHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RoutedCommandHandler"/> struct.
        /// </summary>
        /// <param name="command">The command to run while evaluating the parameter with the given handler.</param>
        /// <param name="handler">The handler for executing the parameterized command.</param>
        /// <exception cref="ArgumentNullException">If either command or handler is null.</exception>
        public RoutedCommandHandler(RoutedCommand command, Func<object, UIOperationContentCreator> handler)
        {
            // The null checks only cover explicit construction. Since this is a struct,
            // default(RoutedCommandHandler) skips this constructor and leaves Command and Handler
            // null.
            Command = command ?? throw new ArgumentNullException(nameof(command));
            Handler = handler ?? throw new ArgumentNullException(nameof(handler));
        }

        /// <summary>
        /// Gets the command to execute while evaluating the parameter with the specified handler.
        /// </summary>
        public RoutedCommand Command { get; }

        /// <summary>
        /// Gets the handler to execute the command with.
        /// </summary>
        public Func<object, UIOperationContentCreator> Handler { get; }
    }
}
