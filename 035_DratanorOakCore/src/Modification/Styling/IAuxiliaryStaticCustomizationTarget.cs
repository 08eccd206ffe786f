/*
 * Customization target that also returns a separate target for auxiliary labels.
 */
namespace Dratanor.Oak.Core.Modification.Styling;


public interface IAuxiliaryStaticCustomizationTarget : IStaticCustomizationTarget
{
    IStaticCustomizationTarget GetAuxiliaryLabelCustomizationTarget();
}
