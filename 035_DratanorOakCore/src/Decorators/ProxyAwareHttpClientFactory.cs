/*
 * Hands out HttpClients that share one routing handler. For each request, it picks either a
 * proxy-configured or a direct HttpClientHandler based on the latest value of the "UseProxy"
 * setting. Both handlers are built once, and a subscription updates a flag when the setting
 * changes, so clients already created follow the change without being recreated. Disposing the
 * factory disposes the subscription and both handlers, after which clients from it can no longer
 * send.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Dratanor.Oak.Core.Configuration;

namespace Dratanor.Oak.Core.Decorators;

using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

public sealed class ProxyAwareHttpClientFactory : IHttpClientFactory, IDisposable
{
    private readonly ProxyAwareHttpMessageHandler _router;

    public ProxyAwareHttpClientFactory(IConfiguration configuration, IProxyConfiguration proxyConfiguration)
        : this(configuration, useProxy => BuildTerminal(useProxy, proxyConfiguration))
    {
    }

    /// <summary>
    /// Takes the handler builder as a function; the public constructor binds it to BuildTerminal
    /// with the given proxy configuration.
    /// </summary>
    internal ProxyAwareHttpClientFactory(IConfiguration configuration, Func<bool, HttpMessageHandler> buildTerminal)
    {
        var observable = configuration.IsEnabledObservable("UseProxy");

        _router = new ProxyAwareHttpMessageHandler(observable, buildTerminal);
    }

    /// <summary>
    /// disposeHandler false keeps the shared router alive when a single client is disposed. Only
    /// the factory's Dispose releases it.
    /// </summary>
    public HttpClient Create() => new HttpClient(_router, disposeHandler: false);

    public void Dispose() => _router.Dispose();

    internal static HttpClientHandler BuildTerminal(bool useProxy, IProxyConfiguration proxyConfiguration)
    {
        var handler = new HttpClientHandler();

        if (useProxy)
        {
            handler.Proxy = proxyConfiguration.Proxy;
            // UseProxy is true only when a proxy object exists. With a null proxy, the proxied
            // handler also connects directly.
            handler.UseProxy = proxyConfiguration.Proxy is not null;
            handler.DefaultProxyCredentials = proxyConfiguration.Credentials;
        }
        else
        {
            handler.UseProxy = false;
        }

        return handler;
    }

    private sealed class ProxyAwareHttpMessageHandler : HttpMessageHandler
    {
        private readonly HttpMessageInvoker _noProxyInvoker;
        private readonly HttpMessageInvoker _withProxyInvoker;
        private readonly IDisposable _subscription;
        /// <summary>
        /// Starts false, so requests go direct until the observable first pushes a value. After
        /// that it always holds the latest value.
        /// </summary>
        private bool _useProxy;

        public ProxyAwareHttpMessageHandler(IObservable<bool> useProxy, Func<bool, HttpMessageHandler> buildTerminal)
        {
            ArgumentNullException.ThrowIfNull(useProxy);

            var noProxyTerminal = buildTerminal(false);
            var withProxyTerminal = buildTerminal(true);

            _noProxyInvoker = new HttpMessageInvoker(noProxyTerminal, disposeHandler: true);
            _withProxyInvoker = new HttpMessageInvoker(withProxyTerminal, disposeHandler: true);

            _subscription = useProxy.Subscribe(x =>
            {
                _useProxy = x;
            });
        }

        /// <summary>
        /// The flag is read once per request, so a toggle affects requests started afterwards and
        /// not ones already in flight.
        /// </summary>
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            => (_useProxy ? _withProxyInvoker : _noProxyInvoker).SendAsync(request, cancellationToken);

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _subscription.Dispose();
                _noProxyInvoker.Dispose();
                _withProxyInvoker.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
