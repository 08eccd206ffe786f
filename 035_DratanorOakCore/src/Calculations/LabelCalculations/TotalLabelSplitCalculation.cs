/*
 * Computes a "total" label by splitting the sibling plot series by sign. A Positive label sums the
 * non-negative values and a Negative label sums the negative ones. Each sibling's data is read as
 * a number run and siblings giving null are dropped. Text is empty when there is no total-label
 * annotation, no total, or a label type other than Positive or Negative. Instances compare equal
 * by type alone.
 */
using Dratanor.Foundation;
using System.Linq;
using Dratanor.Data.Extensions;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Serialization.Composites;
using TotalLabelType = Dratanor.Oak.Core.SyntaxStructure.Annotations.TotalLabelType;

namespace Dratanor.Oak.Core.Calculations.LabelCalculations
{
  public sealed class TotalLabelSplitCalculation : ILabelCalculation
  {
    public static TotalLabelSplitCalculation Instance => new TotalLabelSplitCalculation();

    private TotalLabelSplitCalculation() { }

    public Text Calculate(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext,
      ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
      var result = path.GetClosestAnnotationOfType<TotalLabelSyntaxAnnotation>();
      if (result is null)
        return Text.Empty;
      // Stays null for label types other than Positive and Negative, which then return empty text
      // below.
      double? total = null;

      // `?.` turns a sibling with no data into null, and ExceptNulls removes every null before
      // summing.
      var contents = path.GetSiblings<IPlotSeriesAnnotation>()
                         .Select(x => DataPointer.GetData(x, ambientContext)?.AsSingleInline<NumberRun>())
                         .ExceptNulls();

      switch (result.Type)
      {
        case TotalLabelType.Positive:
          // Zero joins the positive side: values 5, -2 and 0 give 5 here and -2 for a Negative
          // label.
          total = contents.Where(x => x.Number.Value >= 0).SumOfValues();
          break;
        case TotalLabelType.Negative:
          total = contents.Where(x => x.Number.Value < 0).SumOfValues();
          if (total.HasValue && total.Value.IsCloseTo(0))
            return Text.Empty; // There's no "negative" value in the group
          break;
      }
      if (!total.HasValue)
        return Text.Empty;
      // Wraps the total in a number run with an empty style.
      return Text.FromInline(new NumberRun(new Number(total.Value), TextStyle.Empty));
    }

    public override bool Equals(object obj)
    {
      return obj is TotalLabelSplitCalculation;
    }

    public override int GetHashCode()
    {
      return -34269682;
    }

    public class Serializer : CompositeSerializer<TotalLabelSplitCalculation>
    {
      protected override void Configure()
      {
        SkipConstructor = true;
        RegisterObsolete(0u);
      }
    }
  }
}
