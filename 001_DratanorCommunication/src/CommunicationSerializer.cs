/*
 * Frames objects on a pipe as a 4-byte length followed by the bytes the serialization service
 * produces, and reads them back the same way. Serialize builds the whole payload in memory first,
 * so its length is known before anything is written. Deserialize reads the length, then the
 * payload in pieces, and hands the buffered bytes to the serialization service. Each call links
 * the caller's token with a fresh token that cancels after the configured number of milliseconds,
 * so one whole read or write must finish within that time.
 */
using Dratanor.Serialization;
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;

using Dratanor.Communication.Extensions;

namespace Dratanor.Communication
{
    internal sealed class CommunicationSerializer
    {
        #region - Fields -

        private readonly IIOFactory _ioFactory;
        private readonly ISerializationService _serializationService;
        private readonly int _timeout;

        private const int c_readChunkSize = 4096;

        #endregion

        #region - Constructors -

        internal CommunicationSerializer(
            ISerializationService serializationService,
            IIOFactory ioFactory,
            int timeout
        )
        {
            if (timeout <= 0) { throw new ArgumentException("Must be positive number", nameof(timeout)); }

            _serializationService = serializationService ?? throw new ArgumentNullException(nameof(serializationService));
            _ioFactory = ioFactory ?? throw new ArgumentNullException(nameof(ioFactory));

            _timeout = timeout;
        }

        #endregion

        #region - Methods -

        /// <summary>
        /// Every call starts a new countdown, so the limit applies to one Serialize or Deserialize
        /// call, not to the lifetime of this object.
        /// </summary>
        private CancellationToken GetTimeoutToken()
        {
            var timeoutSource = new CancellationTokenSource();
            timeoutSource.CancelAfter(_timeout);
            return timeoutSource.Token;
        }

        #endregion

        #region - Methods -

        internal async Task<TInstance> Deserialize<TInstance>(PipeStream stream, CancellationToken cancellationToken)
        {
            if (stream == null) { throw new ArgumentNullException(nameof(stream)); }

            using (var linkedCancelSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, GetTimeoutToken()))
            {
                // The length prefix is decoded with BitConverter in the machine's byte order, the
                // same order Serialize uses to write it. Both ends of a local pipe share that
                // order.
                int datalength = BitConverter.ToInt32(await stream.ReadBytesAsync(4, linkedCancelSource.Token).ConfigureAwait(false), 0);

                if (datalength < 0) { throw new InvalidDataException("Invalid message length"); }

                var buffer_stream = new MemoryStream();
                int remaining = datalength;
                while (remaining > 0)
                {
                    // Reads at most 4096 bytes per step, so a 10000-byte payload is read as 4096,
                    // 4096 and 1808. A length of zero skips the loop and deserializes from an
                    // empty stream.
                    int chunk = Math.Min(remaining, c_readChunkSize);
                    byte[] data = await stream.ReadBytesAsync(chunk, linkedCancelSource.Token).ConfigureAwait(false);
                    buffer_stream.Write(data, 0, data.Length);
                    remaining -= chunk;
                }
                buffer_stream.Position = 0;
                return _serializationService.Deserialize<TInstance>(_ioFactory, buffer_stream);
            }
        }

        internal async Task Serialize<TInstance>(PipeStream stream, TInstance instance, CancellationToken cancellationToken)
        {
            if (stream == null) { throw new ArgumentNullException(nameof(stream)); }

            using var linkedCancelSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, GetTimeoutToken());

            var buffer_stream = new MemoryStream();
            _serializationService.Serialize(_ioFactory, buffer_stream, instance);

            byte[] bytes = buffer_stream.ToArray();
            byte[] size = BitConverter.GetBytes(bytes.Length);
            await stream.WriteBytesAsync(size, linkedCancelSource.Token).ConfigureAwait(false);
            await stream.WriteBytesAsync(bytes, linkedCancelSource.Token).ConfigureAwait(false);
        }
        #endregion
    }
}
