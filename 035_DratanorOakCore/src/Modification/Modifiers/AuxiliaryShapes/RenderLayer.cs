/*
 * Back or Front layer choice; Back is the zero member and therefore the default.
 */
namespace Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;

public enum RenderLayer
{
    Back,
    Front
}
