using System;

namespace Dratanor.Oak.Core.Testing
{
    /// <summary>
    /// Stand-in for the integration test host: the endpoint through which an outside test runner drives a running
    /// add-in. That host is not rebuilt here; this one holds the root it serves and ends with it.
    /// </summary>
    public sealed class IntegrationTestHost : IDisposable
    {
        private IApplicationRoot? _applicationRoot;

        public IntegrationTestHost(IApplicationRoot applicationRoot)
        {
            _applicationRoot = applicationRoot ?? throw new ArgumentNullException(nameof(applicationRoot));
        }

        public void Dispose() => _applicationRoot = null;
    }
}
