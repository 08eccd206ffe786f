namespace Dratanor.Oak.Core.Modification.Styling;

/// <summary>
/// A static customization target made of the labels of chart auxiliaries.
/// </summary>
public interface IAuxiliaryLabelTarget : IStaticCustomizationTarget
{
}
