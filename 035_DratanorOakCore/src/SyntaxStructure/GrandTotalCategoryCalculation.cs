/*
 * Produces a percentage label for a plot category. The category's sum, computed from the nearest
 * category annotation, is shown as a percent of the grand total taken from the ambient context's
 * number-run cache. The label is empty when there is no category annotation, no cache, or either
 * value is missing.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure;

public class GrandTotalCategoryCalculation
   : ILabelCalculation
{
   private GrandTotalCategoryCalculation()
   {
   }

   public static GrandTotalCategoryCalculation Instance => new();

   public Text Calculate(
      SyntaxNodePath<ILabelAnnotation> path,
      ISyntaxAmbientContext ambientContext,
      ISyntaxPropertyCollection properties,
      ISyntaxCalculationResultCollection calculations)
   {
      // A null cache makes grandTotal null, which later yields an empty label.
      var grandTotal = ambientContext.NumberRunCache?.GetGrandTotal(path, ambientContext, properties, calculations);

      var closest = path.GetClosest<PlotCategoryAnnotation>();

      if (closest is null)
      {
         return Text.Empty;
      }

      var sum = LabelCalculationModule.CalculateCategorySum(closest, ambientContext, properties, calculations);

      if (grandTotal is null || sum is null)
         return Text.Empty;

      // The percent run is the label's only inline.
      var percent = LabelCalculationModule.CreatePercentRun(sum, grandTotal);

      return Text.FromInlines([percent]);
   }

   public override bool Equals(object obj)
   {
      return obj is GrandTotalCategoryCalculation;
   }

   public override int GetHashCode()
   {
      return 0;
   }

   public class Serializer
      : CompositeSerializer<GrandTotalCategoryCalculation>
   {
      protected override void Configure()
      {
         SkipConstructor = true;
      }
   }
}
