/*
 * Resolves single instances by type; unlike IDependencyFactory, T is unconstrained and there is no
 * sequence form.
 */
namespace Dratanor.Oak.Core.Resources;

public interface IScopedDependencyFactory
{
    object GetInstance(System.Type type);
    T GetInstance<T>();
}
