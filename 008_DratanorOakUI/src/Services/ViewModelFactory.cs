using System;
using SimpleInjector;

namespace Dratanor.Oak.UI.Services
{
    /// <summary>
    /// Creates injectable view models through the container that registered them, so each one gets
    /// its dependencies from the current scope.
    /// </summary>
    public sealed class ViewModelFactory : IViewModelFactory
    {
        private readonly Container _container;

        public ViewModelFactory(Container container)
        {
            _container = container ?? throw new ArgumentNullException(nameof(container));
        }

        public T Create<T>() where T : IInjectableViewModel
        {
            return (T)_container.GetInstance(typeof(T));
        }

        public T Create<T>(Action<T> initializer) where T : IInjectableViewModel
        {
            var viewModel = Create<T>();
            initializer(viewModel);
            return viewModel;
        }
    }
}
