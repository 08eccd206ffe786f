/*
 * Maps a value to its key through a single ResolveKey call.
 */
namespace Dratanor.Library.Serializable.Collections;

public interface IKeyResolver<in TValue, out TKey>
{
    TKey ResolveKey(TValue value);
}
