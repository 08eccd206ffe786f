/*
 * Moves labels to alternative positions when that reduces how much they overlap other labels in
 * the arrange map. Process folds over the labels. For each one, UpdateArrangeMap asks
 * ResolveAlternative for the best option and swaps it into the map only when the bounds changed,
 * so later labels are measured against earlier moves. Maps with more than 256 labels are returned
 * unchanged.
 */
using Dratanor.Library.Extensions;
namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public class AlternatePositionLabelProcessor : IArrangeMapProcessor
{
   static LabelMapElement ResolveAlternative(LabelMapElement label, IPlotArrangeMap arrangeMap)
   {
      var currentOverlaps = arrangeMap
         .OfType<LabelMapElement>()
         .Where(x => x.Equals(label) is false)
         .Select(x => x.Bounds.Overlap(label.Bounds))
         .DefaultIfEmpty(0)
         .Sum();

      // Options are tried only when the label has some and already overlaps another label. A label
      // with zero overlap keeps its position.
      if (label.Options.Length > 0 && currentOverlaps > 0)
      {
         // The map still holds the unpromoted label, so this copy is what gets excluded from the
         // overlap sums while label itself is being replaced by better options.
         var originalLabel = label;
         foreach (var option in label.Options)
         {
            var promotedLabel = label.PromoteOption(option);
           
            var overlaps = arrangeMap
               .OfType<LabelMapElement>()
               .Where(x => x.Equals(originalLabel) is false)
               .Select(x => x.Bounds.Overlap(promotedLabel.Bounds))
               .DefaultIfEmpty(0)
               .Sum();

            // An option wins only if it lowers the overlap by more than 0.001. For example, going
            // from 5.0 to 4.9995 is rejected.
            if (overlaps < currentOverlaps && Math.Abs(currentOverlaps - overlaps) > 0.001)
            {
               label = promotedLabel;
               currentOverlaps = overlaps;
            }
         }
      }
    
      return label;
   }

   static IPlotArrangeMap UpdateArrangeMap(IPlotArrangeMap current, LabelMapElement label)
   {
      var resolved = ResolveAlternative(label, current);
      
      return resolved.Bounds.Equals(label.Bounds) ? current : current.Replace(label, resolved);
   }

   public IPlotArrangeMap Process(IPlotArrangeMap arrangeMap)
   {
      var labels = arrangeMap.OfType<LabelMapElement>();
      // Skip(256).Any() is true once there are 257 or more labels, which switches processing off.
      var shouldProcess = labels.Skip(256).Any() is false;

      return shouldProcess ? labels.Aggregate(arrangeMap, UpdateArrangeMap) : arrangeMap;
   }
}
