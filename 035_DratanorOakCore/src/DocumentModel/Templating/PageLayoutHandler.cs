using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.DocumentModel.Templating
{
	/// <summary>
	/// Tracks which slots of one page are claimed by its page objects. A page object claims a slot
	/// through a <see cref="SlotPositionDefinition"/>; the slots are listed in the order of the
	/// objects that claim them.
	/// </summary>
	public sealed class PageLayoutHandler
	{
		private ImmutableArray<(PageSlot Slot, IPageObject PageObject)> _claims;
		private EventSource<PageLayoutHandler, DataEventArgs<PageSlot>> _slotClaimed;
		private EventSource<PageLayoutHandler, DataEventArgs<PageSlot>> _slotUnclaimed;

		public PageLayoutHandler(Page page)
		{
			if (page == null) throw new ArgumentNullException(nameof(page));

			_claims = FindClaims(page);
		}

		public IEvent<PageLayoutHandler, DataEventArgs<PageSlot>> SlotClaimed => _slotClaimed.Get();

		public IEvent<PageLayoutHandler, DataEventArgs<PageSlot>> SlotUnclaimed => _slotUnclaimed.Get();

		private static ImmutableArray<(PageSlot Slot, IPageObject PageObject)> FindClaims(Page page)
		{
			var claims = ImmutableArray.CreateBuilder<(PageSlot Slot, IPageObject PageObject)>();
			foreach (IPageObject pageObject in page.Objects)
			{
				// The first object claiming a slot keeps it; a later claim on the same key is not a
				// second slot.
				if (pageObject.Position is SlotPositionDefinition position && !claims.Any(x => x.Slot.Key == position.ClaimKey))
				{
					claims.Add((new PageSlot(position.ClaimKey, position.Bounds), pageObject));
				}
			}

			return claims.ToImmutable();
		}

		/// <summary>
		/// Throws when no page object of the page claims the slot.
		/// </summary>
		public IPageObject GetObjectAt(PageSlot slot)
		{
			foreach (var claim in _claims)
			{
				if (claim.Slot.Key == slot.Key)
				{
					return claim.PageObject;
				}
			}

			throw new InvalidOperationException("No page object claims the slot.");
		}

		/// <summary>
		/// Raises SlotUnclaimed for each slot no object claims any more, then SlotClaimed for each slot
		/// newly claimed.
		/// </summary>
		public void HandlePageChanged(PageResult pageResult)
		{
			if (pageResult == null) throw new ArgumentNullException(nameof(pageResult));

			var previous = _claims;
			var current = FindClaims(pageResult.Page);
			_claims = current;

			foreach (var claim in previous.Where(p => !current.Any(c => c.Slot.Key == p.Slot.Key)))
			{
				_slotUnclaimed.Raise(this, new DataEventArgs<PageSlot>(claim.Slot));
			}

			foreach (var claim in current.Where(c => !previous.Any(p => p.Slot.Key == c.Slot.Key)))
			{
				_slotClaimed.Raise(this, new DataEventArgs<PageSlot>(claim.Slot));
			}
		}

		public bool IsClaimed(PageSlot slot)
		{
			return _claims.Any(x => x.Slot.Key == slot.Key);
		}

		/// <summary>
		/// Gives the slot's position among the page's slots, or false when no object claims it.
		/// </summary>
		public bool TryFindSlotIndex(PageSlotKey slotKey, out int index)
		{
			for (int i = 0; i < _claims.Length; i++)
			{
				if (_claims[i].Slot.Key == slotKey)
				{
					index = i;
					return true;
				}
			}

			index = -1;
			return false;
		}
	}
}
