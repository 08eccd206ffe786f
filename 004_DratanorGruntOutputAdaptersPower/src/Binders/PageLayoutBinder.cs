/*
 * Keeps the layout of one page in the project pipeline in step with the master-slot placeholders
 * of a slide's custom layout. The constructor captures the slide's current layout and wraps each
 * qualifying placeholder in a PlaceholderBinder. It then subscribes to shape insertion and
 * removal, slot claims and layout changes. Most handlers rewrite the page through ChangePage,
 * which pushes a new project only when the page instance changes. Slots and page objects are
 * matched by approximate bounds (IsCloseTo), not by key, so tracker bounds and slot bounds must
 * stay alike. A layout change disposes all trackers and subscriptions and rebuilds them for the
 * new layout before the page is rewritten.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Processes;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
	/// <summary>
	/// Binds PageLayouts to a PPT Slide where each Layout will map to
	/// a specific PPT PageLayout.
	/// </summary>
	public sealed class PageLayoutBinder : IDisposable
	{
		/// <summary>
		/// Only the key is kept, because pages are immutable and are replaced on every push;
		/// ChangePage resolves the current instance from this key each time.
		/// </summary>
		private readonly PageKey _pageKey;
		private readonly PageLayoutHandler _pageLayoutObserver;
		/// <summary>
		/// Holds one binder per master-slot placeholder of _customLayout, in tracking order.
		/// </summary>
		private readonly List<PlaceholderBinder> _placeholderTrackers;
		private readonly IProjectPipeline _projectPipeline;
		private readonly ISlide _slide;
		/// <summary>
		/// Reassigned when the slide's layout changes; the overload of OnCustomLayoutChanged
		/// compares against it by reference to skip a repeated notification.
		/// </summary>
		private ICustomLayout _customLayout;
		private CompositeEventSubscriptionToken _eventSubscriptionTokens;
		private EventListener _listener;

		public PageLayoutBinder(Page page, ISlide slide, IProjectPipeline projectPipeline)
		{
			this._pageKey = page.Key;
			this._slide = slide ?? throw new ArgumentNullException(nameof(slide));
			this._projectPipeline = projectPipeline ?? throw new ArgumentNullException(nameof(projectPipeline));
			this._placeholderTrackers = new List<PlaceholderBinder>();
			// Must be set before Initialize, which reads it to find the placeholders to track.
			this._customLayout = this._slide.CustomLayout;

			this._pageLayoutObserver = new PageLayoutHandler(page);
			// Creates trackers for placeholders already on the layout without touching the page,
			// unlike the insert handler, which also adds a slot.
			this.Initialize();

			// These subscriptions are bound to the layout captured here; a layout change
			// subscribes them again for the new layout.
			this._eventSubscriptionTokens = new CompositeEventSubscriptionToken
			{
				this._listener.SubscribeWeak<IObjectCollection, Dratanor.PowerPoint.Augmentation.EventArguments.ShapeEventArgs>(this._customLayout.Shapes.Inserted, this.CustomLayoutOnShapeInserted),
				this._listener.SubscribeWeak<IObjectCollection, Dratanor.PowerPoint.Augmentation.EventArguments.ShapeEventArgs>(this._customLayout.Shapes.Removed, this.CustomLayoutOnShapeRemoved),
				this._listener.SubscribeWeak<PageLayoutHandler, Dratanor.Library.Events.EventArguments.DataEventArgs<PageSlot>>(this._pageLayoutObserver.SlotClaimed, this.LayoutHandlerOnSlotClaimed),
				this._listener.SubscribeWeak<ISlide, EventArgs>(this._slide.CustomLayoutChanged, this.SlideOnCustomLayoutChanged)
			};
		}

		/// <summary>
		/// Compares slot counts, then checks that each slot of first has a slot in second with
		/// close bounds; keys are ignored, and one slot in second may match several slots in first.
		/// </summary>
		private static bool AreLayoutsSame(PageLayout first, PageLayout second)
		{
			if (first.Slots.Length != second.Slots.Length)
			{
				return false;
			}

			foreach (PageSlot slot in first.Slots)
			{
				if (!second.Slots.Any(x => x.Bounds.IsCloseTo(slot.Bounds)))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Reads the page from the pipeline's last result, applies the transformer and pushes the
		/// new project, which then becomes LastResult for the next call; throws
		/// InvalidOperationException when the page key is no longer found.
		/// </summary>
		private void ChangePage(Func<Page, Page> transformer)
		{
			Project project = this._projectPipeline.LastResult.Project;
			Maybe<Page> pageResult = project.FindPage(this._pageKey);
			if (!pageResult.HasValue)
			{
				throw new InvalidOperationException("Tracking page that no longer exists");
			}

			Page page = pageResult.Value;
			Page updatedPage = transformer(page);
			// Transformers return their input unchanged to mean no change, in which case nothing
			// is pushed.
			if (ReferenceEquals(page, updatedPage))
			{
				return;
			}

			// Replace swaps the old page instance for the new one within the document's page
			// array.
			ImmutableArray<Page> pages = project.Document.Pages.Replace(page, updatedPage);
			Document document = project.Document.WithPages(pages);
			project = project.WithDocument(document);
			this._projectPipeline.Push(project);
		}

		private void CustomLayoutOnShapeInserted(IObjectCollection sender, Dratanor.PowerPoint.Augmentation.EventArguments.ShapeEventArgs args)
		{
			if (!(args.Shape is IPlaceholder placeholder))
			{
				//  Only create slots for placeholders
				return;
			}

			// Placeholders that are not master slots are never tracked, so later removal of such a
			// shape finds no tracker.
			if (!PlaceholderBinder.IsPlaceholderMasterSlot(this._customLayout, placeholder))
			{
				//  Only when a PPT Master Placeholder is created do we create OAK PageSlot
				return;
			}

			// The binder is tracked first so the new slot takes its bounds from it; the slot gets
			// a freshly created key.
			PlaceholderBinder binder = this.Track(placeholder);
			Dratanor.Library.Geometry.Rectangle bounds = binder.Bounds;
			this.ChangePage(p =>
			{
				var slot = new PageSlot(PageSlotKey.CreateUnique(), bounds);
				ImmutableArray<PageSlot> slots = p.Layout.Slots.Add(slot);
				PageLayout layout = p.Layout.WithSlots(slots);
				return p.WithLayout(layout);
			});
		}

		private void CustomLayoutOnShapeRemoved(IObjectCollection sender, Dratanor.PowerPoint.Augmentation.EventArguments.ShapeEventArgs args)
		{
			if (!(args.Shape is IPlaceholder placeholder))
			{
				//  Only slot placeholders
				return;
			}

			// Trackers are found by reference, so a placeholder that was never tracked is ignored.
			int index = this.IndexOf(placeholder);
			if (index == -1)
			{
				return;
			}

			PlaceholderBinder binder = this._placeholderTrackers[index];
			this.Untrack(binder, index);

			Dratanor.Library.Geometry.Rectangle bounds = binder.Bounds;
			// Removes the first slot close to the placeholder's bounds, and turns the first object
			// positioned in that slot into a custom position at the same bounds so it keeps its
			// place; with no matching slot the page is left unchanged.
			this.ChangePage(p =>
			{
				PageSlot slot = p.Layout.Slots.FirstOrDefault(x => x.Bounds.IsCloseTo(bounds));
				if (slot == null)
				{
					return p;
				}

				ImmutableArray<PageSlot> slots = p.Layout.Slots.Remove(slot);
				PageLayout layout = p.Layout.WithSlots(slots);
				Page page = p.WithLayout(layout);

				IPageObject pageObject = p.Objects.FirstOrDefault(x => x.Position is SlotPositionDefinition to && to.Bounds.IsCloseTo(bounds));
				if (pageObject != null)
				{
					var position = CustomPositionDefinition.Create(bounds);
					ImmutableArray<IPageObject> pageObjects = p.Objects.Replace(pageObject, pageObject.WithPosition(position));
					page = page.WithObjects(pageObjects);
				}

				return page;
			});
		}

		/// <summary>
		/// Shared by Dispose and by a layout change: unsubscribes and disposes every tracker,
		/// empties the list and disposes the layout-bound subscriptions.
		/// </summary>
		private void DisposeCore()
		{
			//  Dispose of all binders
			foreach (PlaceholderBinder tracker in this._placeholderTrackers)
			{
				this._listener.Unsubscribe<PlaceholderBinder, Dratanor.Library.Events.EventArguments.DataChangedEventArgs<Dratanor.Library.Geometry.Rectangle>>(tracker.BoundsChanged, this.PlaceholderTrackerOnBoundsChanged);
				tracker.Dispose();
			}

			this._placeholderTrackers.Clear();
			this._eventSubscriptionTokens.Dispose();
		}

		/// <summary>
		/// Returns the tracker's position in the list, or -1 when the placeholder is not tracked.
		/// </summary>
		private int IndexOf(IPlaceholder placeholder)
		{
			for (int i = 0; i < this._placeholderTrackers.Count; i++)
			{
				if (ReferenceEquals(this._placeholderTrackers[i].Placeholder, placeholder))
				{
					return i;
				}
			}

			return -1;
		}

		private void Initialize()
		{
			// Uses the same filter as the static ToPageLayout, so trackers and a layout built from
			// the custom layout describe the same placeholders.
			foreach (IPlaceholder placeholder in this._customLayout.Shapes.OfType<IPlaceholder>().Where(x => PlaceholderBinder.IsPlaceholderMasterSlot(this._customLayout, x)))
			{
				this.Track(placeholder);
			}
		}

		/// <summary>
		/// Runs when the layout handler reports a claimed slot, and deletes an empty slide
		/// placeholder lying over that slot.
		/// </summary>
		private void LayoutHandlerOnSlotClaimed(PageLayoutHandler sender, Dratanor.Library.Events.EventArguments.DataEventArgs<PageSlot> args)
		{
			Dratanor.Library.Geometry.Rectangle bounds = args.Value.Bounds;

			//  When we are leveraging certain Powerpoint features which result in an Objects layout changing,
			//  Powerpoint will create a placeholders to accommodate it. This will always be used with Objects.
			//  However, ultimately we don't have the opportunity to bind with that placeholder because the pages
			//  view models are already created.
			//
			//  I tried various methods to accomplish this without deleting the placeholder, but getting the slot
			//  is just too problematic.
			//
			//  This code will remove placeholders automatically when we know Processes took a page slot with a certain
			//  bounds, we'll remove a placeholder of those same bounds, assuming it is empty (which we aren't leveraging
			//  natively).
			//
			//  Services like the layout optimization watch are only supposed to invoked
			//  when the currently active page is changed. As such, we can assume the active
			//  page is the page whose slot got claimed.
			IObjectCollection shapes = this._slide.Shapes;
			// Synchronizes the shape collection before it is searched, so the lookup runs against
			// its current shapes.
			shapes.ForceSynchronize();

			// Searches the slide's own shapes, not the custom layout's, and requires all four
			// edges to be close and the placeholder to be empty; only the first match is removed.
			IPlaceholder placeholder = shapes.OfType<IPlaceholder>()
				.FirstOrDefault(x => bounds.Left.IsCloseTo(x.Left) && bounds.Top.IsCloseTo(x.Top) && bounds.Width.IsCloseTo(x.Width) && bounds.Height.IsCloseTo(x.Height) && x.IsEmpty);
			if (placeholder == null)
			{
				return;
			}

			shapes.Remove(placeholder);
		}

		/// <summary>
		/// Turns every slot-positioned object into a custom position at its old bounds, then
		/// replaces the layout with one built from the current trackers; the transformer always
		/// returns a new page, so a push always follows.
		/// </summary>
		private void OnCustomLayoutChanged()
		{
			this.ChangePage(p =>
			{
				ImmutableArray<IPageObject>.Builder builder = ImmutableArray.CreateBuilder<IPageObject>(p.Objects.Length);
				foreach (IPageObject obj in p.Objects)
				{
					if (!(obj.Position is SlotPositionDefinition position))
					{
						builder.Add(obj);
						continue;
					}

					builder.Add(obj.WithPosition(CustomPositionDefinition.Create(position.Bounds)));
				}

				// Run after Initialize so that the trackers already reflect the new layout; every
				// slot gets a new key.
				PageLayout layout = this.ToPageLayout();
				return p.WithLayout(layout).WithObjects(builder.ToImmutable());
			});
		}

		private void OnCustomLayoutChanged(ICustomLayout customLayout)
		{
			// The same layout instance means nothing changed, so trackers and subscriptions are
			// kept.
			if (ReferenceEquals(this._customLayout, customLayout))
			{
				return;
			}

			this.DisposeCore();

			this._customLayout = customLayout;
			this.Initialize();
			// Subscribes again on the new layout's shape collection, since the old tokens were
			// disposed above.
			this._eventSubscriptionTokens = new CompositeEventSubscriptionToken
			{
				this._listener.SubscribeWeak<IObjectCollection, Dratanor.PowerPoint.Augmentation.EventArguments.ShapeEventArgs>(this._customLayout.Shapes.Inserted, this.CustomLayoutOnShapeInserted),
				this._listener.SubscribeWeak<IObjectCollection, Dratanor.PowerPoint.Augmentation.EventArguments.ShapeEventArgs>(this._customLayout.Shapes.Removed, this.CustomLayoutOnShapeRemoved),
				this._listener.SubscribeWeak<PageLayoutHandler, Dratanor.Library.Events.EventArguments.DataEventArgs<PageSlot>>(this._pageLayoutObserver.SlotClaimed, this.LayoutHandlerOnSlotClaimed),
				this._listener.SubscribeWeak<ISlide, EventArgs>(this._slide.CustomLayoutChanged, this.SlideOnCustomLayoutChanged)
			};
			// The page is rewritten last, once the trackers describe the new layout.
			this.OnCustomLayoutChanged();
		}

		private void PlaceholderTrackerOnBoundsChanged(PlaceholderBinder sender, Dratanor.Library.Events.EventArguments.DataChangedEventArgs<Dratanor.Library.Geometry.Rectangle> args)
		{
			Dratanor.Library.Geometry.Rectangle oldBounds = args.OldValue;
			Dratanor.Library.Geometry.Rectangle newBounds = args.NewValue;

			// Moves the slot close to the old bounds onto the new bounds, and gives the first
			// object in that slot a custom position at the new bounds; with no matching slot
			// nothing is pushed.
			this.ChangePage(currentPage =>
			{
				PageSlot slot = currentPage.Layout.Slots.FirstOrDefault(x => x.Bounds.IsCloseTo(oldBounds));
				if (slot == null)
				{
					return currentPage;
				}

				ImmutableArray<PageSlot> slots = currentPage.Layout.Slots.Replace(slot, slot.WithBounds(newBounds));
				PageLayout layout = currentPage.Layout.WithSlots(slots);

				Page page = currentPage.WithLayout(layout);
				IPageObject pageObject = currentPage.Objects.FirstOrDefault(x => x.Position is SlotPositionDefinition to && to.Bounds.IsCloseTo(oldBounds));
				if (pageObject != null)
				{
					var position = CustomPositionDefinition.Create(newBounds);
					ImmutableArray<IPageObject> pageObjects = currentPage.Objects.Replace(pageObject, pageObject.WithPosition(position));
					page = page.WithObjects(pageObjects);
				}

				return page;
			});
		}

		private void SlideOnCustomLayoutChanged(ISlide sender, EventArgs args)
		{
			this.OnCustomLayoutChanged(sender.CustomLayout);
		}

		/// <summary>
		/// Subscribes to the new binder's bounds changes and returns it, so callers can read its
		/// bounds.
		/// </summary>
		private PlaceholderBinder Track(IPlaceholder placeholder)
		{
			var binder = new PlaceholderBinder(placeholder);
			this._listener.SubscribeWeak<PlaceholderBinder, Dratanor.Library.Events.EventArguments.DataChangedEventArgs<Dratanor.Library.Geometry.Rectangle>>(binder.BoundsChanged, this.PlaceholderTrackerOnBoundsChanged);
			this._placeholderTrackers.Add(binder);
			return binder;
		}

		/// <summary>
		/// The index must be the tracker's own position in the list, as returned by IndexOf.
		/// </summary>
		private void Untrack(PlaceholderBinder tracker, int index)
		{
			this._listener.Unsubscribe<PlaceholderBinder, Dratanor.Library.Events.EventArguments.DataChangedEventArgs<Dratanor.Library.Geometry.Rectangle>>(tracker.BoundsChanged, this.PlaceholderTrackerOnBoundsChanged);
			tracker.Dispose();
			this._placeholderTrackers.RemoveAt(index);
		}

		/// <summary>
		/// A slot-positioned object is rebound to the key of a slot in newLayout with close bounds,
		/// or becomes a custom position at the same bounds when no slot matches; other objects are
		/// returned as they are.
		/// </summary>
		private static IPageObject UpdatePageObject(IPageObject pageObject, PageLayout newLayout)
		{
			IPositionDefinition positionDefinition = pageObject.Position;
			if (positionDefinition is SlotPositionDefinition slotPositionDefinition)
			{
				PageSlot slot = newLayout.Slots.FirstOrDefault(x => x.Bounds.IsCloseTo(slotPositionDefinition.Bounds));
				if (slot == null)
				{
					positionDefinition = CustomPositionDefinition.Create(slotPositionDefinition.Bounds);
				}
				else
				{
					positionDefinition = slotPositionDefinition.WithClaimKey(slot.Key);
				}

				pageObject = pageObject.WithPosition(positionDefinition);
			}

			return pageObject;
		}

		/// <summary>
		/// Updates each object against the new layout, then installs the layout on the page.
		/// </summary>
		private static Page UpdatePage(Page page, PageLayout layout)
		{
			ImmutableArray<IPageObject> objects = page.Objects;
			foreach (IPageObject pageObject in page.Objects)
			{
				objects = objects.Replace(pageObject, UpdatePageObject(pageObject, layout));
			}

			return page.WithObjects(objects).WithLayout(layout);
		}

		/// <summary>
		/// Builds a candidate layout straight from the slide's custom layout and applies it only
		/// when AreLayoutsSame says it differs, so slot keys are kept when the bounds already
		/// match.
		/// </summary>
		internal void CreateBinderHierarchy()
		{
			PageLayout potentialLayout = ToPageLayout(this._slide.CustomLayout);
			this.ChangePage(p => !AreLayoutsSame(potentialLayout, p.Layout) ? UpdatePage(p, potentialLayout) : p);
		}

		public void Dispose()
		{
			this.DisposeCore();
		}

		/// <summary>
		/// Forwards page results to the layout handler, whose SlotClaimed event this binder listens
		/// to.
		/// </summary>
		internal void Handle(PageResult pageResult)
		{
			this._pageLayoutObserver.HandlePageChanged(pageResult);
		}

		/// <summary>
		/// Builds slots from the current trackers' bounds, with fresh slot and layout keys on every
		/// call.
		/// </summary>
		internal PageLayout ToPageLayout()
		{
			//  Add requested bounds from Processes Operations
			ImmutableArray<PageSlot> slots = this._placeholderTrackers
				.Select(x => x.Bounds)
				.Select(x => new PageSlot(PageSlotKey.CreateUnique(), x))
				.ToImmutableArray();

			return new PageLayout(PageLayoutKey.CreateUnique(), slots);
		}

		/// <summary>
		/// Reads bounds straight from the custom layout's master-slot placeholders, with fresh
		/// keys, without needing any binder.
		/// </summary>
		public static PageLayout ToPageLayout(ICustomLayout customLayout)
		{
			//  Add any native Text/Graphic placeholders
			ImmutableArray<PageSlot> slots = customLayout.Shapes
				.OfType<IPlaceholder>()
				.Where(x => PlaceholderBinder.IsPlaceholderMasterSlot(customLayout, x))
				.Select(x => new Dratanor.Library.Geometry.Rectangle(x.Left, x.Top, x.Width, x.Height))
				.Select(x => new PageSlot(PageSlotKey.CreateUnique(), x))
				.ToImmutableArray();

			return new PageLayout(PageLayoutKey.CreateUnique(), slots);
		}
	}
}
