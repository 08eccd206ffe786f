using System.Threading.Tasks;

namespace Dratanor.Oak.Core.Behavior
{
    /// <summary>
    /// Runs an asynchronous handler where a synchronous one is expected. The handler starts on the calling thread and
    /// Execute returns at its first wait, so the window's thread stays free while it works (the handlers report
    /// progress and yield for the window to redraw). One that ends without waiting ends within Execute, and its fault
    /// reaches the caller as a synchronous handler's does; a fault after a wait goes to the top-level exception
    /// handler, as the window's other entry points hand theirs.
    /// </summary>
    public sealed class AsyncCommandHandlerAdapterProvider : IAsyncCommandHandlerAdapterProvider
    {
        private readonly ITopLevelExceptionHandler _topLevelExceptionHandler;

        public AsyncCommandHandlerAdapterProvider(ITopLevelExceptionHandler topLevelExceptionHandler)
        {
            _topLevelExceptionHandler = topLevelExceptionHandler ?? throw new ArgumentNullException(nameof(topLevelExceptionHandler));
        }

        public ICommandHandler<TCommand, TCommandContext> Create<TCommand, TCommandContext>(IAsyncCommandHandler<TCommand, TCommandContext> inner) =>
            new Adapter<TCommand, TCommandContext>(inner ?? throw new ArgumentNullException(nameof(inner)), _topLevelExceptionHandler);

        private sealed class Adapter<TCommand, TCommandContext> : ICommandHandler<TCommand, TCommandContext>
        {
            private readonly IAsyncCommandHandler<TCommand, TCommandContext> _inner;
            private readonly ITopLevelExceptionHandler _topLevelExceptionHandler;

            public Adapter(IAsyncCommandHandler<TCommand, TCommandContext> inner, ITopLevelExceptionHandler topLevelExceptionHandler)
            {
                _inner = inner;
                _topLevelExceptionHandler = topLevelExceptionHandler;
            }

            public void Execute(TCommand command, TCommandContext commandContext)
            {
                var task = _inner.ExecuteAsync(command, commandContext);
                if (task.IsCompleted)
                {
                    task.GetAwaiter().GetResult();
                    return;
                }

                task.ContinueWith(t => _topLevelExceptionHandler.HandleException(t.Exception!.InnerException ?? t.Exception),
                    TaskContinuationOptions.OnlyOnFaulted | TaskContinuationOptions.ExecuteSynchronously);
            }
        }
    }
}
