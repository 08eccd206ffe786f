/*
 * Wraps a pipe stream's Begin/End read and write calls in tasks that end on completion, failure or
 * cancellation. Reads call themselves again from their callback until the requested count arrives,
 * while a write makes one call for the whole buffer. Cancelling either one closes the stream
 * itself, not only the task.
 */
using System;
using System.Diagnostics;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;

namespace Dratanor.Communication.Extensions
{
   public static class PipeStreamExtension
   {
      #region Static methods

      /// <summary>
      /// Reads until all length bytes arrive. A pipe closed early faults the task instead of
      /// returning a partial buffer.
      /// </summary>
      public static Task<byte[]> ReadBytesAsync(this PipeStream stream, int length, CancellationToken cancellationToken)
      {
         var tcs = new TaskCompletionSource<byte[]>();

         var data = new byte[length];
         // Shared across callback runs. For example, with length 10, a first read of 6 bytes sets
         // this to 6, and the next BeginRead asks for 4 bytes at offset 6.
         var offset = 0;
         // Declared before assignment so the lambda can pass itself to the follow-up BeginRead.
         AsyncCallback callback = null;

         callback = s =>
         {
            try
            {
               var bytesRead = stream.EndRead(s);
               offset += bytesRead;
               if (offset < length)
               {
                  if (bytesRead == 0)
                  {
                     throw new InvalidOperationException("bytesRead != length");
                  }

                  stream.BeginRead(data, offset, length - offset, callback, null);
                  return;
               }
            }
            catch (Exception ex)
            {
               if (tcs.TrySetException(ex))
               {
                  Trace.WriteLine("EndRead failed: " + ex.Message);
               }

               // Returning here keeps the success path from running after a fault.
               return;
            }

            tcs.TrySetResult(data);
         };

         stream.BeginRead(data, 0, length, callback, null);

         var registration = cancellationToken.Register(() =>
         {
            tcs.TrySetCanceled();
            // Closing ends any read still pending; its EndRead error then finds the task already
            // canceled, so it is not logged.
            stream.Close();
         });

         // Runs inline on the completing thread and releases the token registration.
         tcs.Task.ContinueWith(_ => registration.Dispose(), TaskContinuationOptions.ExecuteSynchronously);

         return tcs.Task;
      }

      /// <summary>
      /// One BeginWrite covers the whole buffer; the task succeeds once EndWrite returns without
      /// throwing.
      /// </summary>
      public static Task WriteBytesAsync(this PipeStream stream, byte[] data, CancellationToken cancellationToken)
      {
         var tcs = new TaskCompletionSource<bool>();

         stream.BeginWrite(data, 0, data.Length, s =>
         {
            try
            {
               stream.EndWrite(s);
            }
            catch (Exception ex)
            {
               if (tcs.TrySetException(ex))
               {
                  Trace.WriteLine("EndWrite failed: " + ex.Message);
               }

               return;
            }

            tcs.TrySetResult(true);
         }, null);

         var registration = cancellationToken.Register(() =>
         {
            tcs.TrySetCanceled();
            stream.Close();
         });

         tcs.Task.ContinueWith(_ => registration.Dispose(), TaskContinuationOptions.ExecuteSynchronously);

         return tcs.Task;
      }

      #endregion
   }
}
