/*
 * Holds an original value and produces a copy through a cloner: first it builds the key map for
 * that value, then it clones with that map. Each call builds a new map.
 */
using System;

namespace Dratanor.Oak.Core.Cloning;

public class Template
{
    public static Template<T> From<T>(T original)
    {
        return new Template<T>(original);
    }
}

public class Template<T> : ITemplate<T>
{
    private readonly T _original;

    public Template(T original)
    {
        _original = original;
    }

    public T GetUniqueClone(IUniqueCloner<T> cloner)
    {
        if (cloner is null)
            throw new ArgumentNullException(nameof(cloner));

        var keyMap = cloner.GenerateKeyMap(_original);
        var clone = cloner.CloneWithKeyMap(_original, keyMap);

        return clone;
    }
}
