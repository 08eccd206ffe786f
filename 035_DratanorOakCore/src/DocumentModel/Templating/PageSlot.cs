using System;
using Dratanor.Library.Geometry;
using Dratanor.Serialization.Composites;
using Rectangle = Dratanor.Library.Geometry.Rectangle;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.DocumentModel.Templating
{
	/// <summary>
	/// A location in the page where a page object can be located.
	/// </summary>
	/// <remarks>
	/// Provides (by virtue of <see cref="PageSlotKey"/>) a stable reference to the location rectangle, which can be used to locate the page object at a post-deserialization time (typically after
	/// reading and updating a page template).
	/// The page object can, in this sense, "find" its location.
	/// </remarks>
	public sealed class PageSlot : IDataEquatable<PageSlot>
	{
		public PageSlot(PageSlotKey pageSlotKey, Rectangle bounds)
		{
			Key = pageSlotKey;
			Bounds = bounds;
		}

		/// <summary>
		/// Gets the bounds of the slot relative to the top-left corner of the page.
		/// </summary>
		/// <remarks>
		/// This is a rectangle only defined within the context of being a "slot": there is no loose "rectangle" concept used in connection with page.
		/// </remarks>
		public Rectangle Bounds { get; }

		/// <summary>
		/// Gets the (stable) key used to reference and retrieve this key during deserialization.
		/// </summary>
		public PageSlotKey Key { get; }

		/// <summary>
		/// Slots are data-equal when both Key and Bounds match. A null other is unequal, and the
		/// same reference is equal without comparing.
		/// </summary>
		public bool IsDataEqual(PageSlot other)
		{
			if (ReferenceEquals(this, other)) return true;
			if (other == null) return false;
			return other.Key == Key && other.Bounds.Equals(Bounds);
		}

		/// <summary>
		/// Returns a new slot with the same key, so code that locates the slot by key still finds
		/// it. This instance keeps its old bounds.
		/// </summary>
		public PageSlot WithBounds(Rectangle bounds)
		{
			return new PageSlot(Key, bounds);
		}

		public sealed class Serializer : CompositeSerializer<PageSlot>
		{
			/// <inheritdoc />
			protected override void Configure()
			{
				SkipConstructor = true;
				RegisterMember<PageSlotKey>(0, nameof(PageSlot.Key));
				// Index 1 stays reserved so that Bounds keeps index 2. Do not reuse it for a new
				// member.
				RegisterObsolete(1);
				RegisterMember<Rectangle>(2, nameof(PageSlot.Bounds));
			}
		}
	}
}
