/*
 * Each method replaces one coordinate or size of a bounds definition and keeps the other three.
 * The new Rectangle goes through WithBounds, so the target type's own rules apply. For example,
 * bounds (10, 20, 100, 50) with WithHeight(80) become (10, 20, 100, 80).
 */
using Dratanor.Foundation;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.DocumentModel.Templating;

public static class BoundsDefinitionExtensions
{
	public static IBoundsDefinition WithHeight(this IBoundsDefinition self, double height) => self.WithBounds(new Rectangle(self.Bounds.X, self.Bounds.Y, self.Bounds.Width, height));
	public static IBoundsDefinition WithWidth(this IBoundsDefinition self, double width) => self.WithBounds(new Rectangle(self.Bounds.X, self.Bounds.Y, width, self.Bounds.Height));
	public static IBoundsDefinition WithX(this IBoundsDefinition self, double x) => self.WithBounds(new Rectangle(x, self.Bounds.Y, self.Bounds.Width, self.Bounds.Height));
	public static IBoundsDefinition WithY(this IBoundsDefinition self, double y) => self.WithBounds(new Rectangle(self.Bounds.X, y, self.Bounds.Width, self.Bounds.Height));
}
