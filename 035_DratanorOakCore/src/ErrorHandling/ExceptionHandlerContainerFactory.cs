/*
 * Hands out the IExceptionHandler instances from the dependency factory. Each Create call queries
 * the factory again and returns its result unchanged.
 */
using Dratanor.Oak.Core.DataServiceManagement;
using Dratanor.Oak.Core.Resources;

namespace Dratanor.Oak.Core.ErrorHandling;

public sealed class ExceptionHandlerContainerFactory : IExceptionHandlerContainerFactory
{
    private readonly IDependencyFactory _dependencyFactory;

    public ExceptionHandlerContainerFactory(IDependencyFactory dependencyFactory)
    {
        _dependencyFactory = dependencyFactory;
    }

    public IEnumerable<IExceptionHandler> Create()
    {
        return _dependencyFactory.GetInstances<IExceptionHandler>();
    }
}
