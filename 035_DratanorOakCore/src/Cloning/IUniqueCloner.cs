/*
 * GenerateKeyMap yields a KeyMap for an original; CloneWithKeyMap copies an original using one.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Cloning;

public interface IUniqueCloner<T>
{
    T CloneWithKeyMap(T original, KeyMap keyMap);
    KeyMap GenerateKeyMap(T original);
}
