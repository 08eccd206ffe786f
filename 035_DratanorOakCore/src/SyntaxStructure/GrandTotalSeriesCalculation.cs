/*
 * Produces a percentage label for a plot series. The grand total at the root of the path and the
 * series' number run, keyed by the root producer's page object, both come from the ambient
 * context's number-run cache. The series is shown as a percent of that total. Any missing piece
 * gives an empty label.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure;

public class GrandTotalSeriesCalculation
   : ILabelCalculation
{
   private GrandTotalSeriesCalculation()
   {
   }

   public static GrandTotalSeriesCalculation Instance => new();

   public Text Calculate(
      SyntaxNodePath<ILabelAnnotation> path,
      ISyntaxAmbientContext ambientContext,
      ISyntaxPropertyCollection properties,
      ISyntaxCalculationResultCollection calculations)
   {
      ISyntaxNodePath current = path.GetRoot();

      var cache = ambientContext.NumberRunCache;

      // All three must hold: a cache exists, a series annotation lies on the path, and the root
      // annotation is produced by a page object whose key selects the series' number run.
      if (cache is not null &&
          path.GetClosest<IPlotSeriesAnnotation>() is { } currentSeries &&
          current.Current.Annotation.Producer is IPageObject pageObject)
      {
         NumberRun? grandTotal = cache.GetGrandTotal(current, ambientContext, properties, calculations);
         var series = cache.GetSeriesNumberRun(currentSeries, pageObject.Key, ambientContext, properties, calculations);

         if (grandTotal is null || series is null)
            return Text.Empty;

         var percent = LabelCalculationModule.CreatePercentRun(series, grandTotal);

         return Text.FromInlines([percent]);
      }

      return Text.Empty;
   }

   public override bool Equals(object obj)
   {
      return obj is GrandTotalSeriesCalculation;
   }

   public override int GetHashCode()
   {
      return 0;
   }

   public class Serializer
      : CompositeSerializer<GrandTotalSeriesCalculation>
   {
      protected override void Configure()
      {
         SkipConstructor = true;
      }
   }
}
