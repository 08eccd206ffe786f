/*
 * Creates a web API client on each Create call.
 */
using Dratanor.WebApi;

namespace Dratanor.Oak.Core.Decorators;

public interface IWebApiClientFactory
{
    IWebApiClient Create();
}
