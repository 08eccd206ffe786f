/*
 * Returns a new random GUID through IGuidFactory on each call.
 */
namespace Dratanor.Library.Identification;

public sealed class GuidFactory : IGuidFactory
{
    public Guid NewGuid()
    {
        return Guid.NewGuid();
    }
}
