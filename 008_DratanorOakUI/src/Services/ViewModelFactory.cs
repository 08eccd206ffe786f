using System;
using SimpleInjector;

namespace Dratanor.Oak.UI.Services
{
    /// <summary>
    /// Creates injectable view models through the scope the factory was made in, so each one gets
    /// its dependencies from the current scope.
    /// </summary>
    public sealed class ViewModelFactory : IViewModelFactory
    {
        private readonly Scope _scope;

        public ViewModelFactory(Scope scope)
        {
            _scope = scope ?? throw new ArgumentNullException(nameof(scope));
        }

        public T Create<T>() where T : IInjectableViewModel
        {
            return (T)_scope.GetInstance(typeof(T));
        }

        public T Create<T>(Action<T> initializer) where T : IInjectableViewModel
        {
            var viewModel = Create<T>();
            initializer(viewModel);
            return viewModel;
        }
    }
}
