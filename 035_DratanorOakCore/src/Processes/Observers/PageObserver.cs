/*
 * Watches one page in the project pipeline and reports when its layout slots gain or lose a page
 * object. Each pipeline result is reduced to that page's result and turned into a map from every
 * layout slot to the first page object claiming it. That map is shared among subscribers, and
 * SlotClaimed and SlotUnclaimed compare each map with the one before and emit the slots whose
 * state flipped.
 */
namespace Dratanor.Oak.Core.Processes.Observers
{
   using System;
   using System.Collections.Generic;
   using System.Collections.Immutable;
   using System.Linq;
   using System.Reactive.Linq;
   using Dratanor.Foundation;
   using Dratanor.Library.Immutability;
   using Dratanor.Oak.Core.DocumentModel;
   using Dratanor.Oak.Core.DocumentModel.Templating;

   public sealed class PageObserver
   {
      private readonly IObservable<ImmutableMapSlim<PageSlot, Maybe<IPageObject>>> _map;

      public PageObserver(IPipelineTarget<ProjectResult> pipeline, PageKey pageKey)
      {
         // Replay(1) with RefCount shares one pipeline subscription among the active subscribers
         // and gives a late subscriber the latest map.
         _map = MapFromPipeline(pipeline, pageKey)
            .Replay(1)
            .RefCount();
      }

      public IObservable<PageSlot> SlotClaimed
      {
         get
         {
            // Emits slots present in both maps that were empty before and are filled now. For
            // example, previous {S1: none, S2: object} and current {S1: object, S2: object} emit
            // only S1. A slot that only swaps its object emits nothing.
            return _map.WithPrevious(GetClaimedSlots).SelectMany(x => x);
         }
      }

      public IObservable<PageSlot> SlotUnclaimed
      {
         get
         {
            return _map.WithPrevious(GetUnclaimedSlots).SelectMany(x => x);
         }
      }

      private ImmutableMapSlim<PageSlot, Maybe<IPageObject>> CalculateMap(PageResult pageResult)
      {
         if (pageResult == null) throw new ArgumentNullException(nameof(pageResult));

         var slots = pageResult.Page.Layout.Slots;
         var pageObjects = pageResult.Objects.Values.Select(x => x.PageObject);

         var pageObjectsPerSlot =
            slots
               .Select(s => pageObjects.MaybeFirst(IsPageObjectClaiming(s.Key)))
               .ToImmutableArray();

         return new ImmutableMapSlim<PageSlot, Maybe<IPageObject>>(slots, pageObjectsPerSlot);
      }
      private IEnumerable<PageSlot> GetClaimedSlots(ImmutableMapSlim<PageSlot, Maybe<IPageObject>> previous, ImmutableMapSlim<PageSlot, Maybe<IPageObject>> current)
      {
         return previous.Keys
            .Where(slot =>
               current.ContainsKey(slot) &&
               !previous.GetValueByKey(slot).HasValue &&
               current.GetValueByKey(slot).HasValue);
      }

      private IEnumerable<PageSlot> GetUnclaimedSlots(ImmutableMapSlim<PageSlot, Maybe<IPageObject>> previous, ImmutableMapSlim<PageSlot, Maybe<IPageObject>> current)
      {
         return previous.Keys
            .Where(slot =>
               current.ContainsKey(slot) &&
               previous.GetValueByKey(slot).HasValue &&
               !current.GetValueByKey(slot).HasValue);
      }

      private static Func<IPageObject, bool> IsPageObjectClaiming(PageSlotKey pageSlotKey)
      {
         // An object claims a slot only through a SlotPositionDefinition whose claim key equals
         // the slot's key, and any other position kind claims none.
         return x => x.Position is SlotPositionDefinition allocationPosition && allocationPosition.ClaimKey == pageSlotKey;
      }

      private IObservable<ImmutableMapSlim<PageSlot, Maybe<IPageObject>>> MapFromPipeline(
         IPipelineTarget<ProjectResult> pipeline,
         PageKey pageKey)
      {
         return
            pipeline.Select(x => x.FindPageResult(pageKey))
               .StartWith(pipeline.LastResult.FindPageResult(pageKey))
               .NonEmpty()
               .Select(CalculateMap);
      }
   }
}
