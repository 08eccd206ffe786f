/*
 * Enumerates the kinds of auxiliary shape, with fixed numeric values 0 to 3.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;

public enum AuxiliaryShapeType
{
    Arrow = 0,
    Textbox = 1,
    Counter = 2,
    Rectangle = 3,
}
