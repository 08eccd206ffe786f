/*
 * Wraps a history command handler so that the inner Execute runs inside a progress recording
 * scope. The disposable from Record() is disposed by using when the inner handler returns or
 * throws.
 */
namespace Dratanor.Oak.Core.Behavior.Commands
{
    using System;


    internal sealed class ProgressRecorderHistoryCommandDecorator<TCommand>
        : IHistoryCommandHandler<TCommand>
    {
        public ProgressRecorderHistoryCommandDecorator(
            IHistoryCommandHandler<TCommand> innerHandler,
            IProgressRecorder progressRecorder)
        {
            // Both dependencies are required; null throws before any field is set.
            if (innerHandler == null)
            {
                throw new ArgumentNullException(nameof(innerHandler));
            }

            if (progressRecorder == null)
            {
                throw new ArgumentNullException(nameof(progressRecorder));
            }

            _innerHandler = innerHandler;
            _progressRecorder = progressRecorder;
        }

        public void Execute(TCommand command, IHistoryCommandContext ctx)
        {
            using (_progressRecorder.Record())
            {
                _innerHandler.Execute(command, ctx);
            }
        }

        private readonly IHistoryCommandHandler<TCommand> _innerHandler;

        private readonly IProgressRecorder _progressRecorder;
    }
}
