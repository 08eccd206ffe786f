/*
 * Hosts the central pipe that ServiceClients connect to and fans requests out to them. A
 * ConnectRequest makes the server check the client's callback pipe and, if it answers, store a
 * CommunicationClient for it. A DisconnectRequest removes that client, and every other request is
 * sent to each stored client in turn, with the replies returned as one AggregateResponse. Start
 * runs the pipe loop in the background until Stop. The client table is an immutable dictionary
 * that each change replaces as a whole.
 */
using Dratanor.Communication.Requests;
using Dratanor.Communication.Responses;
using Dratanor.Library.Asynchronous;
using Dratanor.Foundation;
using Dratanor.Library.Threading;
using Dratanor.Serialization;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Dratanor.Communication.Service
{
    public class ServiceServer : ICommunicationServerHandler
    {
        #region - Fields -

        private readonly string _address;
        private readonly IIOFactory _ioFactory;
        private readonly ISerializationService _serializationService;

        private CancellationTokenSource _cancelSource = new CancellationTokenSource();
        private readonly InterlockedBoolean _open = new InterlockedBoolean(false);

        /// <summary>
        /// Keyed by callback address. Readers take the current dictionary and are not affected when
        /// it is later replaced.
        /// </summary>
        private ImmutableDictionary<string, CommunicationClient> _clients = ImmutableDictionary<string, CommunicationClient>.Empty;
        #endregion

        #region - Constructors -

        public ServiceServer(
            ISerializationService serializationService,
            IIOFactory ioFactory,
            string address
            )
        {
            _serializationService = serializationService ?? throw new ArgumentNullException(nameof(serializationService));
            _address = address ?? throw new ArgumentNullException(nameof(address));
            _ioFactory = ioFactory ?? throw new ArgumentNullException(nameof(ioFactory));
        }
        #endregion

        #region - Properties -

        public int ClientCount => _clients.Count;
        #endregion

        #region - Implicit ICommunicationServerHandler -

        public async Task<ICommunicationResponse> HandleRequest(ICommunicationRequest request)
        {
            switch (request)
            {
                case ConnectRequest connectRequest: return await HandleConnectRequest(connectRequest).ConfigureAwait(false);
                case DisconnectRequest disconnectRequest: return await HandleDisconnectRequest(disconnectRequest).ConfigureAwait(false);
            }
            return await HandleBroadcastRequest(request).ConfigureAwait(false);
        }
        #endregion

        #region - Methods -

        private async Task<ICommunicationResponse> HandleBroadcastRequest(ICommunicationRequest request)
        {
            // A snapshot, so clients added or removed during the broadcast do not change this
            // loop.
            ImmutableDictionary<string, CommunicationClient> clients = _clients;

            Trace.WriteLine($"Request broadcasting to {clients.Count} clients: {request}");
            var responses = new List<ICommunicationResponse>();
            foreach (KeyValuePair<string, CommunicationClient> kvp in clients)
            {
                try
                {
                    // Clients are called one after another, so the caller's read timeout (3000 ms
                    // by default in CommunicationClient) covers the whole broadcast.
                    ICommunicationResponse response = await kvp.Value.SendAsync(request, _cancelSource.Token).ConfigureAwait(false);
                    responses.Add(response);
                }
                catch
                {
                    // A client that cannot be reached or does not answer in time is dropped and
                    // its reply left out. This is how clients that ended with Kill get removed.
                    _clients = _clients.Remove(kvp.Key);
                }
            }
            return new AggregateResponse(responses.ToArray());
        }

        private async Task<ICommunicationResponse> HandleConnectRequest(ConnectRequest request)
        {
            string address = request.ReturnAddress;
            // Allows 2350 ms for each framed read or write on the callback pipe, in addition to
            // the 400 ms wait to connect.
            var client = new CommunicationClient(_serializationService, _ioFactory, address, 2350);
            // A failed check, or any reply other than DefaultResponse, throws. CommunicationServer
            // then sends an ErrorResponse to the connecting client, and the address is not stored.
            if (!((await client.SendAsync(new ConnectionCheckRequest(), _cancelSource.Token).ConfigureAwait(false)) is DefaultResponse))
            {
                throw new InvalidOperationException("Unexpected response while connecting");
            }

            Trace.WriteLine($"Client connected: {request.ReturnAddress}");
            // SetItem replaces an existing entry, so a repeated ConnectRequest from the same
            // address keeps only the newest client.
            _clients = _clients.SetItem(address, client);
            return new DefaultResponse();
        }

        private async Task<ICommunicationResponse> HandleDisconnectRequest(DisconnectRequest request)
        {
            string address = request.ReturnAddress;
            Trace.WriteLine($"Client disconnected: {request.ReturnAddress}");
            // Removing an address that is not present leaves the dictionary unchanged.
            _clients = _clients.Remove(address);

            return new DefaultResponse();
        }

        private async Task Run()
        {
            Trace.WriteLine($"ServiceServer [{_address}] : Opening..");
            // Restarts the pipe loop while open. Stop clears _open and cancels, which ends the
            // current pass and then the loop.
            while (_open.Value)
            {
                var cancelSource = new CancellationTokenSource();
                var linkedCancelSource = CancellationTokenSource.CreateLinkedTokenSource(cancelSource.Token, _cancelSource.Token);
                try
                {
                    await CommunicationServer.Run(this, _serializationService, _ioFactory, _address, linkedCancelSource.Token).ConfigureAwait(false);
                    Trace.WriteLine($"ServiceServer [{_address}] : Fell Through..");
                }
                catch (TaskCanceledException)
                {
                    Trace.WriteLine($"ServiceServer [{_address}] : Cancelled..");
                }
                catch (Exception ex)
                {
                    Trace.WriteLine($"ServiceServer [{_address}] : Exception: {ex.Message}");
                    await Task.Delay(1000);
                }
                finally
                {
                    cancelSource.Cancel();
                }
            }
            Trace.WriteLine($"ServiceServer [{_address}] : Closed");
        }
        #endregion

        #region - Methods -

        public void Start()
        {
            if (_open.CompareExchangeTo(true)) { throw new InvalidOperationException("Cannot start an allready started ServiceServer"); }
            // A source cancelled by an earlier Stop would end the new loop at once, so it is
            // replaced before the loop starts.
            if (_cancelSource.IsCancellationRequested) { _cancelSource = new CancellationTokenSource(); }

            Async.Forget(Run());
        }

        public void Stop()
        {
            // Does not throw when already stopped; the result of the exchange is ignored.
            _open.CompareExchangeTo(false);
            _cancelSource.Cancel();
        }
        #endregion
    }
}
