/*
 * Auxiliary whose Invert returns another invertible auxiliary, so inversion can be applied again.
 */
namespace Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;

using Dratanor.Data.Infrastructure;

public interface IInvertibleAuxiliary : IModifierAuxiliary
{
    IInvertibleAuxiliary Invert();
}
