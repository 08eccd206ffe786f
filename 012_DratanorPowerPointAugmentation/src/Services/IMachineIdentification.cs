/*
 * Service that exposes a single read-only Identifier.
 */
namespace Dratanor.PowerPoint.Augmentation.Services
{
    public interface IMachineIdentification
    {
        Identifier Identifier { get; }
    }
}
