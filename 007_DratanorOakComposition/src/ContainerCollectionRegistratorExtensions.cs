/*
 * Lets collection registration scan assemblies for TService implementations and register them all
 * under one lifestyle.
 */
using SimpleInjector;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Dratanor.Oak.Composition
{
    public static class ContainerCollectionRegistratorExtensions
    {
        public static void Register<TService>(this ContainerCollectionRegistrator self, IEnumerable<Assembly> assemblies, Lifestyle lifestyle)
            where TService : class
        {
            var container = self.Container;
            var types = container.GetTypesToRegister(typeof(TService), assemblies);
            // Each found type gets its own registration, all sharing the supplied lifestyle.
            var refistrations = types.Select(x => lifestyle.CreateRegistration(x, container)).ToArray();
            self.Container.Collection.Register<TService>(refistrations);
        }
    }
}
