/*
 * Sends one request to a named pipe server on the local machine and waits for its reply. SendAsync
 * opens a new pipe connection for each call, writes the request and reads the response through
 * CommunicationSerializer, then closes the pipe, so nothing is kept between calls. The
 * serializer's timeout (3000 ms unless another value is given) runs alongside the caller's token.
 */
using System;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;

using Dratanor.Serialization;

namespace Dratanor.Communication
{
    public sealed class CommunicationClient
    {
        #region - Fields -

        private readonly string _address;
        private readonly CommunicationSerializer _serializationService;
        #endregion

        #region - Constructors -

        public CommunicationClient(ISerializationService serializationService, IIOFactory ioFactory, string address, int timeout = 3000)
        {
            // The serializer rejects a null service or factory and a timeout of zero or less, so
            // these bad arguments already fail when the client is constructed.
            _serializationService = new CommunicationSerializer(serializationService, ioFactory, timeout);
            _address = address ?? throw new ArgumentNullException(nameof(address));
        }
        #endregion

        #region - Methods -

        public async Task<ICommunicationResponse> SendAsync(ICommunicationRequest request, CancellationToken cancellationToken)
        {
            if (request == null) { throw new ArgumentNullException(nameof(request)); }

            var pipeClient = new NamedPipeClientStream(".", _address, PipeDirection.InOut, PipeOptions.Asynchronous);

            // Waits at most 400 ms for the server's pipe to accept. If none does, the exception
            // leaves SendAsync before the try block, so nothing is written.
            pipeClient.Connect(400);

            ICommunicationResponse response;
            try
            {
                await _serializationService.Serialize(pipeClient, request, cancellationToken).ConfigureAwait(false);
                response = await _serializationService.Deserialize<ICommunicationResponse>(pipeClient, cancellationToken).ConfigureAwait(false);
            }
            finally
            {
                pipeClient.Close();
            }
            return response;
        }
        #endregion
    }
}
