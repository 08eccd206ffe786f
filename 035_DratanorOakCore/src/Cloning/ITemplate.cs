/*
 * Lets an object produce a unique copy of itself through a cloner.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Cloning;

public interface ITemplate<T>
{
    T GetUniqueClone(IUniqueCloner<T> cloner);
}
