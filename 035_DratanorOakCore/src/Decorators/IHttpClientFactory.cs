/*
 * Creates an HttpClient on each Create call.
 */
using System.Net.Http;

namespace Dratanor.Oak.Core.Decorators;

public interface IHttpClientFactory
{
    HttpClient Create();
}
