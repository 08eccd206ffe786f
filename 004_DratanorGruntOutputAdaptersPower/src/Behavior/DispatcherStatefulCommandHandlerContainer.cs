using System;
using System.Windows.Threading;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    /// <summary>
    /// Wraps a stateful command handler container so that every baked command runs on the
    /// dispatcher of the thread that built the container (the window's UI thread), whichever
    /// thread executes it; evaluation goes to the inner handler unchanged.
    /// </summary>
    public sealed class DispatcherStatefulCommandHandlerContainer : IStatefulCommandHandlerContainer, IDisposable
    {
        private readonly Dispatcher _dispatcher;
        private readonly IStatefulCommandHandlerContainer _inner;

        public DispatcherStatefulCommandHandlerContainer(IStatefulCommandHandlerContainer inner)
        {
            _inner = inner ?? throw new ArgumentNullException(nameof(inner));
            _dispatcher = Dispatcher.CurrentDispatcher;
        }

        public IStatefulCommandHandler Bake<TCommand>(TCommand command)
        {
            var handler = _inner.Bake(command);

            return new StatefulCommandHandler(new DispatchedCommandHandler(_dispatcher, handler), handler);
        }

        /// <summary>
        /// The inner container owns the evaluators it was built with; disposing the wrapper disposes it.
        /// </summary>
        public void Dispose()
        {
            (_inner as IDisposable)?.Dispose();
        }

        private sealed class DispatchedCommandHandler : ICommandHandler
        {
            private readonly Dispatcher _dispatcher;
            private readonly ICommandHandler _handler;

            public DispatchedCommandHandler(Dispatcher dispatcher, ICommandHandler handler)
            {
                _dispatcher = dispatcher;
                _handler = handler;
            }

            public void Execute() => _dispatcher.Invoke(_handler.Execute);
        }
    }
}
