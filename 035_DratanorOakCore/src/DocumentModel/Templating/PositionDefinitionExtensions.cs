/*
 * Returns the rectangle of any position definition that carries bounds, and null for all others,
 * such as EmptyPositionDefinition or a null argument.
 */
using Dratanor.Foundation;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.DocumentModel.Templating;
public static class PositionDefinitionExtensions
{
	public static Rectangle? GetBounds(this IPositionDefinition positionDefinition)
	{
		return positionDefinition switch
		{
			IBoundsDefinition boundsDefinition => boundsDefinition.Bounds,
			_ => null
		};
	}
}
