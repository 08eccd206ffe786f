using System.Threading;
using System.Threading.Tasks;

namespace Dratanor.Library;

/// <summary>
/// Represents an asynchronous operation that can complete when all dependency preloaders have completed
/// that block demand for the requested service. This interface is meant to work in concert with the
/// <see cref="IDependencyPreloader" /> interface.
/// </summary>
public interface IPreloadable
{
    /// <summary>
    /// Completes once the preloaders this service depends on are done; the token lets the caller
    /// stop waiting.
    /// </summary>
    Task Preload(CancellationToken cancellationToken);
}
