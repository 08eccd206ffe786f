/*
 * Auxiliary shape whose Invert returns another invertible shape.
 */
namespace Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;

using Dratanor.Data.Infrastructure;

public interface IInvertibleAuxiliaryShape : IAuxiliaryShape
{
	IInvertibleAuxiliaryShape Invert();
}
