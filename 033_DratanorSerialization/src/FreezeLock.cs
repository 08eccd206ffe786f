using Dratanor.Serialization.Exceptions;

namespace Dratanor.Serialization;

/// <summary>
/// One-way switch: nothing here unfreezes it, so every operation guarded by ThrowIfFrozen fails
/// after Freeze.
/// </summary>
internal sealed class FreezeLock
{
    internal bool _isFrozen;

    internal void Freeze()
    {
        _isFrozen = true;
    }

    /// <summary>
    ///     Call this method before doing any operations that should be prohibited once the instance has been frozen.
    /// </summary>
    internal void ThrowIfFrozen()
    {
        if (_isFrozen)
            throw new FrozenException(
                "This operation cannot be invoked after the type model is frozen. Make sure you register all serializers before you begin to serialize or deserialize data.");
    }
}
