/*
 * Creates web API clients, each pairing a new HTTP client from the injected factory with the API
 * base URL read from configuration.
 */
using System;
using Dratanor.Oak.Core.Configuration;
using Dratanor.WebApi;

namespace Dratanor.Oak.Core.Decorators
{
    using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

    public sealed class WebApiClientFactory : IWebApiClientFactory
    {
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly String _apiBaseUrl;

        public WebApiClientFactory(IHttpClientFactory httpClientFactory, IConfiguration configuration)
        {
            // The base URL is read once here, so every client created later uses this value even
            // if the configuration changes.
            _apiBaseUrl = configuration.LegacyDratanorApiBaseUrl;
            _httpClientFactory = httpClientFactory;
        }

        public IWebApiClient Create()
        {
            // Each call returns a new client; nothing is cached between calls.
            return new WebApiClient(_httpClientFactory.Create(),
                                    _apiBaseUrl,
                                    "<api-key>");
        }
    }
}
