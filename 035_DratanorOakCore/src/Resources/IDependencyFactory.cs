/*
 * Resolves instances by runtime type or by generic type, either one at a time or as a sequence.
 */
using System.Collections.Generic;

namespace Dratanor.Oak.Core.Resources;

public interface IDependencyFactory
{
    object GetInstance(System.Type type);
    IEnumerable<T> GetInstances<T>() where T : class;
    T GetInstance<T>() where T : class;
}
