/*
 * Turns a named-pipe server's Begin/End connection wait into a task that a cancellation token can
 * also end. The callback and the token registration race to complete it, and every completion is a
 * Try call, so the first outcome wins.
 */
using System;
using System.Diagnostics;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;

namespace Dratanor.Communication.Extensions
{
   public static class NamedPipeServerStreamExtension
   {
      #region Static methods

      public static Task WaitForConnectionAsync(this NamedPipeServerStream stream, CancellationToken cancellationToken)
      {
         var tcs = new TaskCompletionSource<bool>();

         stream.BeginWaitForConnection(s =>
         {
            try
            {
               stream.EndWaitForConnection(s);
            }
            catch (Exception ex)
            {
               // Logs only when this failure is what completes the task; after a cancellation the
               // error is dropped silently.
               if (tcs.TrySetException(ex))
               {
                  Trace.WriteLine("EndWaitForConnection failed: " + ex.Message);
               }
            }

            tcs.TrySetResult(true);
         }, null);

         // Cancelling completes the task only; the pending wait on the stream keeps running.
         var registration = cancellationToken.Register(() =>
         {
            tcs.TrySetCanceled();
         });
         // Releases the token registration once the task ends in any way.
         tcs.Task.ContinueWith(_ => registration.Dispose(), CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.Default);

         return tcs.Task;
      }

      #endregion
   }
}
