using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Adapters;
using Dratanor.Oak.Core.Configuration;
using System;

namespace Dratanor.Oak.Composition
{
    /// <summary>
    /// Composes the app and runs it with all its constituting pieces.
    /// </summary>
    public class ApplicationBootstrap<TOutputAdapter>
        where TOutputAdapter : IOutputAdapter
    {
        private readonly CompositionRoot _compositionRoot;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationBootstrap{TOutputAdapter}"/> class.
        /// </summary>
        public ApplicationBootstrap()
        {
            // Feature flags are chosen before the composition root exists because it requires them
            // and rejects null.
            IFeatureFlagConfiguration featureFlagConfiguration = GenerateDefaultConfiguration();
            ICloudConfiguration cloudConfiguration = CloudConfiguration.Load();
            _compositionRoot = new CompositionRoot(featureFlagConfiguration, cloudConfiguration);
        }

        /// <summary>
        /// Gets the application root.
        /// </summary>
        public IApplicationRoot ApplicationRoot { get; private set; }

        /// <summary>
        /// The integration-test flags replace the flags from Configuration.xml, and default flags
        /// come second in the composite in both cases.
        /// </summary>
        private static IFeatureFlagConfiguration GenerateDefaultConfiguration()
        {
            IntegrationTestState integrationTestState = ApplicationBootstrap.GetIntegrationTestState();
            if (integrationTestState != IntegrationTestState.NotRunning)
            {
                return CompositeFeatureFlagConfiguration.Create(
                    new IntegrationTestFeatureFlagConfiguration(),
                    new DefaultFeatureFlagConfiguration());
            }

            return CompositeFeatureFlagConfiguration.Create(
                XmlSerializedConfiguration.Load("Configuration.xml"),
                new DefaultFeatureFlagConfiguration());
        }

        /// <summary>
        /// Adds the registrator.
        /// </summary>
        /// <param name="registrator">The registrator.</param>
        /// <exception cref="ArgumentNullException">registrator</exception>
        public void AddRegistrator(ICompositionRegistrator registrator)
        {
            if (registrator == null)
            {
                throw new ArgumentNullException(nameof(registrator));
            }

            // Registrators are only collected here; they run when Start is called, in the order
            // they were added.
            _compositionRoot.AddRegistrator(registrator);
        }

        /// <summary>
        /// Releases all resources.
        /// </summary>
        public void Dispose()
        {
            // The root is disposed before the container is released, and it is null if Start never
            // ran.
            this.ApplicationRoot?.Dispose();
            this._compositionRoot.Release();
        }

        /// <summary>
        /// Starts the application and returns the resulting object graph.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="InvalidOperationException">Start can only be executed once</exception>
        public IApplicationRoot Start()
        {
            // Register runs the registrators against the one container, so a second Start would
            // register everything again; this guard prevents that.
            if (this.ApplicationRoot != null)
            {
                throw new InvalidOperationException("Start can only be executed once");
            }

            _compositionRoot.Register();
            // The root is stored before it is returned, so Dispose can reach it and a later Start
            // fails.
            return this.ApplicationRoot = _compositionRoot.Resolve();
        }
    }
}
