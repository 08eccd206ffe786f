/*
 * Exposes a SimpleInjector container through the IDependencyFactory interface by forwarding every
 * lookup straight to it.
 */
using Dratanor.Oak.Core.Resources;
using SimpleInjector;
using System;
using System.Collections.Generic;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class DependencyFactory : Oak.Core.Resources.IDependencyFactory
    {
        private readonly Container _container;

        public DependencyFactory(Container container)
        {
            _container = container;
        }

        #region Public Members

        public object GetInstance(Type type)
        {
            return _container.GetInstance(type);
        }

        public T GetInstance<T>() where T : class
        {
            return _container.GetInstance<T>();
        }

        public IEnumerable<T> GetInstances<T>() where T : class
        {
            // Maps to SimpleInjector's collection lookup, which returns the instances registered
            // as a collection for T rather than a single registration.
            return _container.GetAllInstances<T>();
        }

        #endregion
    }
}
