/*
 * Computes a "total" label as the net sum of the numeric contents of the sibling plot series. It
 * yields an empty run when no total-label annotation is found, when no total comes out, or when
 * the sum's sign doesn't match a Positive or Negative label type. Instances compare equal by type
 * alone.
 */
using System.Linq;
using Dratanor.Data.Extensions;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Calculations.LabelCalculations
{
  public sealed class TotalLabelNetCalculation : ILabelCalculation
  {
    /// <summary>
    /// Each access creates a new object; type-only equality keeps these copies interchangeable.
    /// </summary>
    public static TotalLabelNetCalculation Instance => new TotalLabelNetCalculation();

    private TotalLabelNetCalculation() { }

    public ITextContent Calculate(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext,
      ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
      // Searches from this path for the nearest TotalLabelSyntaxAnnotation; without one there is
      // nothing to total.
      var result = path.GetClosestAnnotationOfType<TotalLabelSyntaxAnnotation>();
      if (!result.HasValue)
        return EmptyRun.Default;
      // Adds the content of every sibling series, positive and negative alike, so a group of 5 and
      // -2 gives 3.
      double? total = path.GetSiblings<IPlotSeriesAnnotation>()
                                 .Select(x => LabelCalculation.GetContentForPath(x, ambientContext))
                                 .SumOfValues();
      if (!total.HasValue)
        return EmptyRun.Default;
      switch (result.Value.Type)
      {
        // Type and sign checks: a Positive label with a net of -3 stays empty, and a Negative
        // label with a net of 0 stays empty, since zero counts as non-negative. Other types fall
        // through and always show the total.
        case TotalLabelType.Positive when total.Value < 0:
        case TotalLabelType.Negative when total.Value >= 0:
          return EmptyRun.Default;
      }

      return new NumberRun(new Number(total.Value));
    }

    public override bool Equals(object obj)
    {
      return obj is TotalLabelNetCalculation;
    }

    public override int GetHashCode()
    {
      return 6;
    }

    public class Serializer : CompositeSerializer<TotalLabelNetCalculation>
    {
      protected override void Configure()
      {
        SkipConstructor = true;
      }
    }
  }
}
