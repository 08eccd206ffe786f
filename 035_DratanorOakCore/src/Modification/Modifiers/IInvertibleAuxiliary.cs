/*
 * Declares a modifier auxiliary that can produce its own inverted counterpart.
 */
namespace Dratanor.Oak.Core.Modification.Modifiers
{
    public interface IInvertibleAuxiliary : IModifierAuxiliary
    {
        IInvertibleAuxiliary Invert();
    }
}
