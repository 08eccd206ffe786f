/*
 * Kinds of graphics; the enum is internal, so only this assembly can see it.
 */
namespace Dratanor.Oak.Core.Modification.Modifiers;

internal enum GraphicsKind
{
	Rectangle,
	Circle,
	Icon,
	Chevron,
	Marker
}
