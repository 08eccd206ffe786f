/*
 * Builds the label for a Gantt bracket from the nearest bracket annotation on the path. An ISO
 * 8601 start-to-end range, with the end shown one day before the stored End, either replaces @date
 * in the bracket's label data or stands alone when there is no label data. With no bracket
 * annotation on the path the label is empty.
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

public sealed class GanttBracketLabelCalculation : ILabelCalculation
{
   public static GanttBracketLabelCalculation Instance => new();

   public Text Calculate(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
   {
      var gantt = path.GetClosest<GanttBracketAnnotation>();

      if (gantt == null)
         return Text.Empty;

      var labelText = gantt.Annotation.LabelData;

      var dateTimeStart = new DateTimeInvariant(gantt.Annotation.Start, DateTimeInvariantFormat.ISO8601);
      // An End on the 11th is displayed as the 10th.
      var dateTimeEnd = new DateTimeInvariant(gantt.Annotation.End.AddDays(-1), DateTimeInvariantFormat.ISO8601);
      var list = new IInline[3]
      {
         new DateTimeRun(dateTimeStart, TextStyle.Empty),
         new TextRun(" - ", TextStyle.Empty),
         new DateTimeRun(dateTimeEnd, TextStyle.Empty)
      };
      if (!labelText.IsEmpty)
      {
         // This pattern has no leading \B as the other Gantt labels do, so @date preceded by a
         // letter, as in a@date, is also replaced; \b still leaves @datex alone.
         return TextReplacementModule.ReplaceContent(
            labelText,
            list,
            // Match instances where @date is a standalone word.
            // So it does not match @datex
            @"@date\b");
      }
      else
      {
         return Text.FromInlines(list);
      }
   }

   public override bool Equals(object obj)
   {
      return obj is GanttBracketLabelCalculation;
   }

   public override int GetHashCode()
   {
      return 254755;
   }

   public class Serializer
      : CompositeSerializer<GanttBracketLabelCalculation>
   {
      protected override void Configure()
      {
         SkipConstructor = true;
      }
   }
}
