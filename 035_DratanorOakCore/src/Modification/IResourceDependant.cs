/*
 * Reports the resource item keys an object depends on, as an enumerable sequence.
 */
namespace Dratanor.Oak.Core.Modification;

using System.Collections.Generic;
using Dratanor.Oak.Core.Resources;

public interface IResourceDependant
{
    IEnumerable<ResourceItemKey> GetResourceKeys();
}
