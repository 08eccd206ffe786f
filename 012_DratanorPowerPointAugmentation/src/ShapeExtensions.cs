using Dratanor.PowerPoint.Augmentation.Types;

namespace Dratanor.PowerPoint.Augmentation
{
	public static class ShapeExtensions
	{
		/// <summary>
		/// Resets every visual feature the shape exposes to its "None" value and rotation to zero;
		/// text and shape definition are left as they are.
		/// </summary>
		public static void Clear( this IShape shape )
		{
			shape.Line = PowerPointLine.None;
			shape.FillColor = PowerPointColor.None;
			shape.Rotation = 0;
			shape.Glow = Glow.None;
			shape.Reflection = Reflection.None;
			shape.SoftEdge = SoftEdge.None;
			shape.ThreeD = ThreeD.None;
			shape.Shadow = Shadow.None;
		}
	}
}
