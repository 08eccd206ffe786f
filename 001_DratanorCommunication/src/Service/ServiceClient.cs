/*
 * Connects to a remote service as a client while hosting its own communication server, so the
 * service can call back on a generated client address. StartAsync sets the open flag, starts the
 * Run loop that keeps that server listening, then sends a ConnectRequest; StopAsync and Kill clear
 * the flag and cancel the shared token. Incoming calls reach HandleRequest, which answers
 * connection checks directly, raises pushes through NotificationReceived and raises every other
 * request through RequestReceived, gathering handler replies into an AggregateResponse. Outgoing
 * sends use the same cancellation token, so stopping also cancels them.
 */
using Dratanor.Communication.Exceptions;
using Dratanor.Communication.Requests;
using Dratanor.Communication.Responses;
using Dratanor.Events;
using Dratanor.Library.Asynchronous;
using Dratanor.Foundation;
using Dratanor.Library.Threading;
using Dratanor.Serialization;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Dratanor.Communication.Service
{
    public class ServiceClient : IServiceClient, ICommunicationServerHandler
    {
        #region - Fields -

        /// <summary>
        /// Generated once per instance, so a restarted client listens on the same address.
        /// </summary>
        private readonly string _clientAddress;
        private readonly CommunicationClient _client;
        private readonly IIOFactory _ioFactory;
        private readonly ISerializationService _serializationService;
        private readonly string _serverAddress;

        /// <summary>
        /// Replaced by Cleanup after each cancel, so a stopped client can start again with a live
        /// token.
        /// </summary>
        private CancellationTokenSource _cancelSource;
        private EventSource<IServiceClient, NotificationEventArgs> _notificationReceived;
        private EventSource<IServiceClient, RequestEventArgs> _requestReceived;
        /// <summary>
        /// Callers treat the result of CompareExchangeTo as the previous value: true returned when
        /// setting true means already started, and false returned when setting false means already
        /// stopped.
        /// </summary>
        private readonly InterlockedBoolean _open = new InterlockedBoolean(false);
        #endregion

        #region - Constructors -

        public ServiceClient(
            ISerializationService serializationService,
            IIOFactory ioFactory,
            string address
            )
        {
            _serializationService = serializationService ?? throw new ArgumentNullException(nameof(serializationService));
            _ioFactory = ioFactory ?? throw new ArgumentNullException(nameof(ioFactory));
            _serverAddress = address ?? throw new ArgumentNullException(nameof(address));

            _cancelSource = new CancellationTokenSource();

            // For address "svc" this gives "svc_client_" followed by the 32 hex digits of a new
            // Guid with its hyphens removed.
            _clientAddress = GenerateClientAddress(address);
            // Outgoing requests go to the server address, while incoming ones arrive on the client
            // address.
            _client = new CommunicationClient(_serializationService, _ioFactory, address);
        }
        #endregion

        #region - Properties -

        public IEvent<IServiceClient, NotificationEventArgs> NotificationReceived => _notificationReceived.Get();
        public IEvent<IServiceClient, RequestEventArgs> RequestReceived => _requestReceived.Get();
        #endregion

        #region - Implicit IServiceClient -

        /// <summary>
        /// Unlike StopAsync, no DisconnectRequest is sent; the flag is cleared and the token
        /// cancelled at once.
        /// </summary>
        public void Kill()
        {
            if (!_open.CompareExchangeTo(false)) { throw new InvalidServiceClientStateException("Service client is already stopped"); }

            Cleanup();
        }

        /// <summary>
        /// Does not check the open flag, and any response other than ErrorResponse counts as
        /// success.
        /// </summary>
        public async Task NotifyAsync(IServicePush notification)
        {
            ICommunicationResponse response = await _client.SendAsync(new ServicePushRequest(notification), _cancelSource.Token).ConfigureAwait(false);
            if (response is ErrorResponse) { throw new InvalidOperationException("Failed to push notification"); }
        }

        public async Task<ServiceRequestResponse> SendAsync(ICommunicationRequest request)
        {
            if (request == null) { throw new ArgumentNullException(nameof(request)); }
            if (!_open.Value) { throw new InvalidServiceClientStateException("Client must be open before sending"); }

            ICommunicationResponse response = await _client.SendAsync(request, _cancelSource.Token).ConfigureAwait(false);
            if (response is ErrorResponse) { throw new InvalidOperationException("Error received from server"); }
            // An ErrorResponse is rejected first; any other non-aggregate type, such as
            // DefaultResponse, is rejected here.
            if (!(response is AggregateResponse aggregate)) { throw new InvalidOperationException("Unexpected response received from server"); }
            return new ServiceRequestResponse(aggregate);
        }

        public async Task StartAsync()
        {
            if (_open.CompareExchangeTo(true)) { throw new InvalidServiceClientStateException("Service client is already started"); }

            // Run is not awaited; it loops for as long as the flag just set stays true.
            Async.Forget(Run());
            try
            {
                await _client.SendAsync(new ConnectRequest(_clientAddress), _cancelSource.Token).ConfigureAwait(false);
            }
            catch
            {
                // Clearing the flag lets the Run loop exit and allows a later StartAsync.
                _open.CompareExchangeTo(false);
                Cleanup();
                throw;
            }
        }

        public async Task StopAsync()
        {
            // The flag is cleared before the disconnect is sent, so no new listening pass starts
            // meanwhile.
            if (!_open.CompareExchangeTo(false)) { throw new InvalidServiceClientStateException("Service client is already stopped"); }

            try
            {
                // Uses the current token, which the Cleanup in finally then cancels.
                await _client.SendAsync(new DisconnectRequest(_clientAddress), _cancelSource.Token).ConfigureAwait(false);
            }
            catch
            {
            }
            finally
            {
                // Runs whether or not the disconnect succeeded, so StopAsync completes even when
                // the server is unreachable.
                Cleanup();
            }
        }
        #endregion

        #region - Implicit ICommunicationServerHandler -

        public Task<ICommunicationResponse> HandleRequest(ICommunicationRequest request)
        {
            switch (request)
            {
                // Connection checks are answered without raising any event.
                case ConnectionCheckRequest connectionCheckRequest: return HandleConnectionCheckRequest(connectionCheckRequest);
                case ServicePushRequest notificationRequest: return HandleServicePushRequest(notificationRequest);
            }
            // Every request not matched above is treated as a broadcast to RequestReceived
            // handlers.
            return HandleBroadcastRequest(request);
        }
        #endregion

        #region - Methods -

        /// <summary>
        /// Cancels before replacing, so every token already handed out becomes cancelled, while
        /// later calls get a fresh one.
        /// </summary>
        private void Cleanup()
        {
            _cancelSource.Cancel();
            _cancelSource.Dispose();
            _cancelSource = new CancellationTokenSource();
        }

        private static string GenerateClientAddress(string serverAddress)
        {
            return serverAddress + "_client_" + Guid.NewGuid().ToString().Replace("-", "");
        }

        private Task<ICommunicationResponse> HandleBroadcastRequest(ICommunicationRequest request)
        {
            var args = new RequestEventArgs(request);
            _requestReceived.Raise(this, args);
            // If no handler adds a response, the reply is an AggregateResponse with an empty
            // array.
            return Task.FromResult((ICommunicationResponse)new AggregateResponse(args.GetResponses().ToArray()));
        }

        private Task<ICommunicationResponse> HandleConnectionCheckRequest(ConnectionCheckRequest connectionCheckRequest)
        {
            return Task.FromResult((ICommunicationResponse)new DefaultResponse());
        }

        private Task<ICommunicationResponse> HandleServicePushRequest(ServicePushRequest request)
        {
            var args = new NotificationEventArgs(request.ServicePush);
            _notificationReceived.Raise(this, args);
            return Task.FromResult((ICommunicationResponse)new DefaultResponse());
        }

        private async Task Run()
        {
            Trace.WriteLine($"ServiceClient [{_clientAddress}] : Opening..");
            while (_open.Value)
            {
                var cancelSource = new CancellationTokenSource();
                // Either the per-pass source or the shared source, cancelled by Cleanup, can end
                // this pass.
                var linkedCancelSource = CancellationTokenSource.CreateLinkedTokenSource(cancelSource.Token, _cancelSource.Token);
                try
                {
                    await CommunicationServer.Run(this, _serializationService, _ioFactory, _clientAddress, linkedCancelSource.Token).ConfigureAwait(false);
                }
                catch (TaskCanceledException)
                {
                    Trace.WriteLine($"ServiceClient [{_clientAddress}] : Cancelled..");
                }
                catch (Exception ex)
                {
                    Trace.WriteLine($"ServiceClient [{_clientAddress}] : Exception: {ex.Message}");
                    // After a failure the pass restarts one second later if the flag is still set;
                    // this delay takes no token, so a stop can wait up to one second before the
                    // loop ends.
                    await Task.Delay(1000);
                }
                finally
                {
                    // Cancels the per-pass token whatever the outcome, before the flag is checked
                    // again.
                    cancelSource.Cancel();
                }
            }
            Trace.WriteLine($"ServiceClient [{_clientAddress}] : Closed");
        }
        #endregion
    }
}
