using System.Windows;

namespace Dratanor.Oak.UI
{
    /// <summary>
    /// The host (PowerPoint) is no WPF program, so the add-in makes the WPF application its windows
    /// and resources live in; it runs until shut down explicitly, not when a window closes. Where
    /// the thread already has one, that one is used.
    /// </summary>
    public sealed class WpfApplicationFactory : IWpfApplicationFactory
    {
        public IWpfApplication Create()
        {
            return new WpfApplication(Application.Current ?? new Application { ShutdownMode = ShutdownMode.OnExplicitShutdown });
        }

        private sealed class WpfApplication : IWpfApplication
        {
            private readonly Application _application;

            public WpfApplication(Application application)
            {
                _application = application;
            }

            public void Shutdown()
            {
                _application.Shutdown();
            }
        }
    }
}
