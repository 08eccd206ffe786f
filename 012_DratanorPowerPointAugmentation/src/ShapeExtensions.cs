/*
 * Resets a shape's line, fill, rotation and effect to none or zero in one call.
 */
using Dratanor.Office.Augmentation;

namespace Dratanor.PowerPoint.Augmentation
{
	public static class ShapeExtensions
	{
		public static void Clear( this IShape shape )
		{
			shape.LineFormat.SetNone();
			shape.FillFormat.FillBrush = Brushes.None;
			shape.Rotation = 0;
			shape.Effect = Effect.None;
		}
	}
}
