/*
 * Supplies proxy settings through an interface; the default implementation returns the system
 * default proxy and the current user's default network credentials.
 */
using System.Net;
using System.Net.Http;
using Microsoft.Extensions.DependencyInjection;

namespace Dratanor.Oak.Core.Decorators;

public interface IProxyConfiguration
{
    IWebProxy Proxy { get; }
    NetworkCredential Credentials { get; }
}

public class DefaultProxyConfiguration : IProxyConfiguration
{
    public IWebProxy Proxy => WebRequest.DefaultWebProxy;
    public NetworkCredential Credentials => CredentialCache.DefaultNetworkCredentials;
}
