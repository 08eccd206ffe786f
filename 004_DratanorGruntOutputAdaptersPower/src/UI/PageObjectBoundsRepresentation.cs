namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
	using Library.Geometry;
	using Oak.Core.DocumentModel;
	using Oak.UI.Controls;

	/// <summary>
	/// The bounds of a page object on its slide; page objects are not rotated, so they are drawn
	/// where they stand.
	/// </summary>
	public sealed class PageObjectBoundsRepresentation : IBoundsRepresentation
	{
		public PageObjectBoundsRepresentation(PageObjectKey pageObjectKey, Rectangle bounds)
		{
			PageObjectKey = pageObjectKey;
			Bounds = bounds;
		}

		public Rectangle Bounds { get; }
		public PageObjectKey PageObjectKey { get; }
		public Rectangle RenderBounds => Bounds;

		public IBoundsRepresentation WithBounds(Rectangle bounds) => new PageObjectBoundsRepresentation(PageObjectKey, bounds);
	}
}
