namespace Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;

/// <summary>
/// How an auxiliary shape is sized: fixed, or growing in width or height with its text.
/// </summary>
public interface IAuxiliaryShapeSizeMode
{
}
