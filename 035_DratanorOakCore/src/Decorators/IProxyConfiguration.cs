/*
 * Supplies a web proxy and network credentials.
 */
using System.Net;

namespace Dratanor.Oak.Core.Decorators;

public interface IProxyConfiguration
{
    IWebProxy Proxy { get; }

    NetworkCredential Credentials { get; }
}
