/*
 * Reserves a retired field number; it is never required and offers no serializer.
 */
namespace Dratanor.Serialization.Composites;

internal sealed class ObsoleteRegistration : IRegistration, IReservation
{
    public uint FieldNumber { get; }
    public bool IsRequired => false;

    public ObsoleteRegistration(uint fieldNumber)
    {
        FieldNumber = fieldNumber;
    }
}
