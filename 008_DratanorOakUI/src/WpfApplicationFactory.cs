using System.Windows;

namespace Dratanor.Oak.UI
{
    /// <summary>
    /// The host (PowerPoint) is no WPF program, so the add-in makes the WPF application its windows
    /// and resources live in; it runs until shut down explicitly, not when a window closes. Where
    /// the thread already has one, that one is used. Either way it gets the resources the add-in's
    /// code reads by key (ApplicationResources.xaml).
    /// </summary>
    public sealed class WpfApplicationFactory : IWpfApplicationFactory
    {
        private const string ResourcesUri = "pack://application:,,,/Dratanor;component/008_DratanorOakUI/src/ApplicationResources.xaml";

        public IWpfApplication Create()
        {
            var application = Application.Current ?? new Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };
            application.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri(ResourcesUri, UriKind.Absolute) });
            return new WpfApplication(application);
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
