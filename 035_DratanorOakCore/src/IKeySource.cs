/*
 * Exposes a key that is a value type and supports IEquatable comparison.
 */
namespace Dratanor.Oak.Core
{
    using System;

    public interface IKeySource<TKey>
        where TKey : struct, IEquatable<TKey>
    {
        TKey Key { get; }
    }
}
