/*
 * Resolves instances from the one SimpleInjector Scope given at construction, so their lifetimes
 * follow that scope; the generic overload casts the untyped result to T.
 */
using System;
using Dratanor.Oak.Core.Resources;
using SimpleInjector;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class ScopedDependencyFactory : IScopedDependencyFactory
    {
        private readonly Scope _scope;

        public ScopedDependencyFactory(Scope scope)
        {
            _scope = scope ?? throw new ArgumentNullException(nameof(scope));
        }

        public object GetInstance(Type type)
        {
            return _scope.GetInstance(type);
        }

        public T GetInstance<T>()
        {
            return (T)_scope.GetInstance(typeof(T));
        }
    }
}
