/*
 * Issues keys 1, 2, 3 and so on in order, so key 0 is never issued; ReferenceReader reads a key of
 * 0 as a null reference.
 */
namespace Dratanor.Serialization.References;

public sealed class KeyGenerator
{
    private const uint c_firstAvailableKey = 1u;

    private uint _nextAvailableKey;

    public KeyGenerator()
    {
        _nextAvailableKey = c_firstAvailableKey;
    }

    internal uint NextKey()
    {
        return _nextAvailableKey++;
    }
}
