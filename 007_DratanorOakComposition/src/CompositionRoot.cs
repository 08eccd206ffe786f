/*
 * Wraps a SimpleInjector container that is filled in two steps: AddRegistrator collects
 * registrators, then Register puts the feature-flag and cloud configurations in as instances and
 * hands each registrator the container and a StartupConfiguration built from them. Resolve then
 * builds the IApplicationRoot graph, Release disposes the container, and Verify runs the
 * container's checks on demand.
 */
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Configuration;
using SimpleInjector;
using System;
using System.Collections.Generic;

namespace Dratanor.Oak.Composition
{
    public class CompositionRoot
    {
        private readonly ICloudConfiguration _cloudConfiguration;

        private readonly IFeatureFlagConfiguration _featureFlagConfiguration;

        private readonly List<ICompositionRegistrator> _registrators = new List<ICompositionRegistrator>();

        private Container _container = new Container();

        public CompositionRoot(IFeatureFlagConfiguration featureFlagConfiguration, ICloudConfiguration cloudConfiguration)
        {
            _featureFlagConfiguration = featureFlagConfiguration ?? throw new ArgumentNullException(nameof(featureFlagConfiguration));
            _cloudConfiguration = cloudConfiguration ?? throw new ArgumentNullException(nameof(cloudConfiguration));
            // With auto-verification off, the container does not verify itself on first resolve;
            // its checks run only when Verify is called.
            _container.Options.EnableAutoVerification = false;
        }

        private void RegisterAll(Container container)
        {
            if (container == null)
            {
                throw new ArgumentNullException(nameof(container));
            }

            // Flowing scopes make scoped registrations follow an explicitly passed Scope rather
            // than an ambient one.
            container.Options.DefaultScopedLifestyle = ScopedLifestyle.Flowing;

            container.RegisterInstance(_featureFlagConfiguration);
            container.RegisterInstance(_cloudConfiguration);

            var configuration = new StartupConfiguration(_featureFlagConfiguration, _cloudConfiguration);

            // Registrators run in the order they were added and after the two configuration
            // instances are registered, so their registrations can depend on those.
            foreach (var registrator in _registrators)
            {
                registrator.Register(container, configuration);
            }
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

            _registrators.Add(registrator);
        }

        public void Register()
        {
            RegisterAll(_container);
        }

        public void Release()
        {
            _container.Dispose();
        }

        public IApplicationRoot Resolve()
        {
            return _container.GetInstance<IApplicationRoot>();
        }

        public void Verify()
        {
            _container.Verify();
        }
    }
}
