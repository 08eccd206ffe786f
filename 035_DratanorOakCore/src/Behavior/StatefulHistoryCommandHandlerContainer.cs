/*
 * Wraps an ordinary command container so history handlers can be registered alongside plain ones.
 * A history handler is wrapped into a handler for the paired command type, and its command type is
 * recorded. At bake time, a command of a recorded type is paired with the processor so that it
 * reaches the wrapped handler. Registration therefore has to happen before Bake for that type.
 */
using System;
using System.Collections.Generic;

namespace Dratanor.Oak.Core.Behavior
{
    public class StatefulHistoryCommandHandlerContainer : IStatefulCommandHandlerContainer
    {
        private readonly IHistoryCommandProcessor _historyCommandProcessor;
        /// <summary>
        /// These are the command types registered with history handlers. Lookups use the static
        /// generic argument, not the command's runtime type.
        /// </summary>
        private readonly HashSet<Type> _historyRegistrations;
        private readonly StatefulCommandHandlerContainer _innerContainer;

        public StatefulHistoryCommandHandlerContainer(IHistoryCommandProcessor historyCommandProcessor)
        {
            _historyCommandProcessor = historyCommandProcessor ?? throw new ArgumentNullException(nameof(historyCommandProcessor));
            _innerContainer = new StatefulCommandHandlerContainer();
            _historyRegistrations = new HashSet<Type>();
        }

        public void AddRegistration<TCommand>(ICommandHandler<TCommand> handler, ICommandEvaluator evaluator)
        {
            _innerContainer.AddRegistration(handler, evaluator);
        }

        public void AddRegistration<TCommand>(IHistoryCommandHandler<TCommand> handler, ICommandEvaluator evaluator)
        {
            // A duplicate type leaves the set unchanged, but the inner container still receives
            // the new registration.
            _historyRegistrations.Add(typeof(TCommand));
            var historyCommandHandler = HistoryCommandDecorator.Decorate(handler);
            _innerContainer.AddRegistration(historyCommandHandler, evaluator);
        }

        public IStatefulCommandHandler Bake<TCommand>(TCommand command)
        {
            if (_historyRegistrations.Contains(typeof(TCommand)))
            {
                // The pair type matches the handler type registered above, which is how the inner
                // container finds it.
                var historyCommand = HistoryCommandDecorator.Decorate(_historyCommandProcessor, command);
                return _innerContainer.Bake(historyCommand);
            }
            // Commands of types not recorded are baked unchanged.
            return _innerContainer.Bake(command);
        }

        public void Dispose()
        {
            // Only the inner container is disposed; the processor passed in is left alone.
            _innerContainer.Dispose();
        }
    }
}
