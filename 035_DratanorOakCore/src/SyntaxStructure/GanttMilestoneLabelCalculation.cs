/*
 * Builds the label for a Gantt milestone from the nearest milestone annotation on the path. Its
 * single DateTime becomes one ISO 8601 date run. That run replaces @date in the milestone's label
 * data or, with no label data, is the whole label. No milestone annotation on the path gives an
 * empty label.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Elements;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.SyntaxStructure.Modules;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class GanttMilestoneLabelCalculation : ILabelCalculation
{
   public static GanttMilestoneLabelCalculation Instance => new();

   public Text Calculate(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
   {
      var gantt = path.GetClosest<GanttMilestoneAnnotation>();

      if (gantt == null)
         return Text.Empty;

      var labelText = gantt.Annotation.LabelData;

      // Unlike the bar, bracket and process labels, there is no range and no one-day adjustment:
      // the stored date is shown as is.
      var inline = new DateTimeRun(new DateTimeInvariant(gantt.Annotation.DateTime, DateTimeInvariantFormat.ISO8601), TextStyle.Empty);

      if (!labelText.IsEmpty)
      {
         // The \B before @date keeps text like a@date from being replaced.
         return TextReplacementModule.ReplaceContent(
            labelText,
            new DateTimeRun[1]
            {
               inline
            },
            // Match instances where @date is a standalone word.
            // So it does not match @datex
            @"\B@date\b");
      }
      else
      {
         return Text.FromInline(inline);
      }
   }

   public override bool Equals(object obj)
   {
      return obj is GanttMilestoneLabelCalculation;
   }

   public override int GetHashCode()
   {
      return 2547;
   }

   public class Serializer
      : CompositeSerializer<GanttMilestoneLabelCalculation>
   {
      protected override void Configure()
      {
         SkipConstructor = true;
      }
   }
}
