/*
 * Wraps another command handler so that a progress recording stays open for as long as the inner
 * handler runs. The scope returned by IProgressRecorder.Record is opened before the inner call and
 * disposed after it, whether that call returns or throws.
 */
using System;
using Dratanor.Library.Asynchronous;

namespace Dratanor.Oak.Core.Behavior {
   internal sealed class ProgressRecorderCommandDecorator<TCommand, TCommandContext>
      : ICommandHandler<TCommand, TCommandContext>
      where TCommandContext : ICommandContext {
      #region Private Data Members

      private readonly ICommandHandler<TCommand, TCommandContext> _innerHandler;

      private readonly IProgressRecorder _progressRecorder;

      #endregion

      #region Public Methods

      public ProgressRecorderCommandDecorator(
         ICommandHandler<TCommand, TCommandContext> innerHandler,
         IProgressRecorder progressRecorder) {
         // Both dependencies are checked here so Execute can use them without null checks.
         _innerHandler = innerHandler ?? throw new ArgumentNullException(nameof(innerHandler));
         _progressRecorder = progressRecorder ?? throw new ArgumentNullException(nameof(progressRecorder));
      }

      public void Execute(TCommand command, TCommandContext commandContext) {
         using (_progressRecorder.Record()) {
            _innerHandler.Execute(command, commandContext);
         }
      }

      #endregion
   }
}
