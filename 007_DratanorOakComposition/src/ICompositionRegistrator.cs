/*
 * Contract for modules that register their services into a SimpleInjector container using startup
 * configuration.
 */
using Dratanor.Oak.Core.Configuration;
using SimpleInjector;

namespace Dratanor.Oak.Composition
{
    public interface ICompositionRegistrator
    {
        void Register(Container container, IStartupConfiguration configuration);
    }
}
