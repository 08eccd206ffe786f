/*
 * Runs a request loop on one named pipe. Each pass creates a pipe that accepts a single
 * connection, reads one request, asks the handler for a response, writes it back, and disposes the
 * pipe before starting over. A handler exception becomes an ErrorResponse for the caller. Any
 * other failure of that exchange, including a timeout, is traced, and the loop goes on to the next
 * connection. The loop ends only through an exception: cancellation of the caller's token, or a
 * failure while creating the pipe.
 */
using Dratanor.Communication.Responses;
using Dratanor.Serialization;
using System;
using System.Diagnostics;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

namespace Dratanor.Communication
{
    public sealed class CommunicationServer
    {
        const int c_bufferSize = 1024;

        static PipeSecurity s_pipeSecurity;

        #region - Fields -

        private readonly string _address;
        private readonly ICommunicationServerHandler _handler;
        private readonly CommunicationSerializer _serializer;
        #endregion

        #region - Constructors -

        /// <summary>
        /// Built once per process and shared by every server. Local users may read, write and open
        /// new instances of the pipe, while the creator-owner and the local system account get full
        /// control.
        /// </summary>
        static CommunicationServer()
        {
            // Access rules are Windows ACLs; elsewhere the pipe keeps the system's default access.
            if (!OperatingSystem.IsWindows())
            {
                return;
            }

            s_pipeSecurity = new PipeSecurity();
            s_pipeSecurity.AddAccessRule(new PipeAccessRule(
                new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null),
                PipeAccessRights.ReadData |
                PipeAccessRights.WriteData |
                PipeAccessRights.ReadAttributes |
                PipeAccessRights.WriteAttributes |
                PipeAccessRights.ReadExtendedAttributes |
                PipeAccessRights.WriteExtendedAttributes |
                PipeAccessRights.CreateNewInstance |
                PipeAccessRights.ReadPermissions,
                AccessControlType.Allow
            ));
            s_pipeSecurity.AddAccessRule(new PipeAccessRule(
                new SecurityIdentifier(WellKnownSidType.CreatorOwnerSid, null),
                PipeAccessRights.FullControl,
                AccessControlType.Allow
            ));
            s_pipeSecurity.AddAccessRule(new PipeAccessRule(
                new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null),
                PipeAccessRights.FullControl,
                AccessControlType.Allow
            ));
        }

        private CommunicationServer(
            ICommunicationServerHandler handler,
            ISerializationService serializationService,
            IIOFactory ioFactory,
            string address,
            int timeout
            )
        {
            _handler = handler ?? throw new ArgumentNullException(nameof(handler));
            _address = address ?? throw new ArgumentNullException(nameof(address));

            _serializer = new CommunicationSerializer(serializationService, ioFactory, timeout);
            Trace.WriteLine($"New CommunicationServer [{address}]");
        }

        private async Task Run(CancellationToken cancellationToken)
        {
            while (true)
            {
                cancellationToken.ThrowIfCancellationRequested();

                // A limit of one instance means only one client is served at a time. Other clients
                // wait in Connect until the next pass creates a new pipe, and they give up after
                // their 400 ms.
                var pipeServer = s_pipeSecurity == null
                    ? new NamedPipeServerStream(_address, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous, c_bufferSize, c_bufferSize)
                    : NamedPipeServerStreamAcl.Create(_address, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous, c_bufferSize, c_bufferSize, s_pipeSecurity);
                try
                {
                    await pipeServer.WaitForConnectionAsync(cancellationToken).ConfigureAwait(false);

                    // The serializer's timeout starts here, after the connection is made, so a
                    // connected client has that many milliseconds (1500 by default) to send a
                    // whole request.
                    ICommunicationRequest request = await _serializer.Deserialize<ICommunicationRequest>(pipeServer, cancellationToken).ConfigureAwait(false);
                    ICommunicationResponse response;
                    try
                    {
                        response = await _handler.HandleRequest(request).ConfigureAwait(false);
                    }
                    catch
                    {
                        response = new ErrorResponse();
                    }

                    await _serializer.Serialize(pipeServer, response, cancellationToken).ConfigureAwait(false);
                }
                catch (Exception ex) when (!(ex is OperationCanceledException && cancellationToken.IsCancellationRequested))
                {
                    Trace.WriteLine($"CommunicationServer [{_address}] client error: {ex.Message}");
                }
                finally
                {
                    pipeServer?.Dispose();
                }
            }
        }
        #endregion

        #region - Methods -

        /// <summary>
        /// The only way to start a server. The task it returns never completes normally, so callers
        /// await it until cancellation or failure.
        /// </summary>
        public static Task Run(ICommunicationServerHandler handler, ISerializationService serializationService, IIOFactory ioFactory, string address, CancellationToken cancellationToken, int timeout = 1500)
        {
            var server = new CommunicationServer(handler, serializationService, ioFactory, address, timeout);
            return server.Run(cancellationToken);
        }
        #endregion
    }
}
