/*
 * Holds a native object's bounds together with the transform and render bounds used to draw it.
 * When the RotationAwareSelectionForNativeShape setting is enabled, the given transform is kept
 * and RenderBounds is the transformed rectangle. Otherwise, the transform is identity and
 * RenderBounds equals Bounds. WithBounds builds a new instance from edited render bounds, mapping
 * them back through the rotation when a non-identity transform is active.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
	using System.Windows.Media;
	using Library.Extensions;
	using Oak.Core.Configuration;

	using Library.Geometry;
	using Oak.UI.Controls;

	public sealed class NativeBoundsRepresentation : IBoundsRepresentation
	{
		private readonly IConfiguration _configuration;

		public NativeBoundsRepresentation(Dratanor.PowerPoint.Augmentation.IObject @object, Rectangle bounds, Matrix transform, IConfiguration configuration)
		{
			Object = @object;
			_configuration = configuration;
			Bounds = bounds;
			// The setting is read here and again in each WithBounds call, so a change to it
			// between calls switches branches.
			if (UseRotation())
			{
				Transform = transform;
				RenderBounds = bounds.Transform(transform);
			}
			else
			{
				Transform = Matrix.Identity;
				RenderBounds = bounds;
			}
		}

		public Rectangle Bounds { get; }
		public Dratanor.PowerPoint.Augmentation.IObject Object { get; }
		public Rectangle RenderBounds { get; }
		public Matrix Transform { get; }

		private bool UseRotation()
		{
			return _configuration.IsEnabled("RotationAwareSelectionForNativeShape");
		}

		private IBoundsRepresentation WithBoundsRotationAware(Rectangle renderBounds)
		{
			var bounds = renderBounds;
			var transform = Transform;
			// The new render bounds are expressed as a scale about the old ones' corner and an
			// offset, and that change is applied to the unrotated Bounds (the transform and its
			// inverse cancel), so both keep one centre. The result is stored with an identity
			// transform.
			if (transform != Matrix.Identity)
			{
				var offsetX = renderBounds.Left - RenderBounds.Left;
				var offsetY = renderBounds.Top - RenderBounds.Top;
				// A zero-width old rectangle gets scale 1 to avoid dividing by zero: old width 0
				// and new width 20 leave only the offset applied.
				var scaleX = RenderBounds.Width.IsCloseTo(0) ? 1 : renderBounds.Width / RenderBounds.Width;
				var scaleY = RenderBounds.Height.IsCloseTo(0) ? 1 : renderBounds.Height / RenderBounds.Height;

				var joinMatrix = new Matrix();
				joinMatrix.ScaleAt(scaleX, scaleY, RenderBounds.Left, RenderBounds.Top);
				joinMatrix.Translate(offsetX, offsetY);

				var inverted = Transform;
				// With a non-invertible transform, the new render bounds are kept unchanged as
				// Bounds, but the transform is still reset below.
				if (inverted.HasInverse)
				{
					inverted.Invert();

					var matrix = Matrix.Multiply(inverted, joinMatrix);
					var finalMatrix = Matrix.Multiply(Transform, matrix);

					bounds = Bounds.Transform(finalMatrix);
				}
				// Because the result carries an identity transform, the next WithBounds call on it
				// takes the plain branch.
				transform = Matrix.Identity;
			}
			return new NativeBoundsRepresentation(Object, bounds, transform, _configuration);
		}

		public IBoundsRepresentation WithBounds(Rectangle renderBounds)
		{
			if (UseRotation() && !Transform.IsIdentity)
			{
				return WithBoundsRotationAware(renderBounds);
			}

			// On this path the rectangle becomes Bounds directly. Since the transform is identity
			// here, or rotation is off, RenderBounds equals the given rectangle.
			return new NativeBoundsRepresentation(Object, renderBounds, Transform, _configuration);

		}
	}
}
