/*
 * Creates injectable view models by type, optionally with an initializer action for the created
 * instance.
 */
using System;

namespace Dratanor.Oak.UI.Services
{
    public interface IViewModelFactory
    {
        T Create<T>() where T : IInjectableViewModel;
        T Create<T>(Action<T> initializer) where T : IInjectableViewModel;
    }
}
