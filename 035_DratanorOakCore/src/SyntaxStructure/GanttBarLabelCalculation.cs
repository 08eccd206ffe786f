/*
 * Builds the label text for a Gantt bar. It finds the nearest bar annotation on the path and
 * formats its start and end as ISO 8601 date runs joined by a dash. That range either replaces
 * @date in the bar's label data or, when there is no label data, is returned alone. Without a bar
 * annotation the label is empty.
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

public sealed class GanttBarLabelCalculation : ILabelCalculation
{
   /// <summary>
   /// Returns a new object on every access; equality is by type, so all instances are
   /// interchangeable.
   /// </summary>
   public static GanttBarLabelCalculation Instance => new();

   public Text Calculate(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
   {
      var gantt = path.GetClosest<GanttBarAnnotation>();

      if (gantt == null)
         return Text.Empty;

      var labelText = gantt.Annotation.LabelData;

      var dateTimeStart = new DateTimeInvariant(gantt.Annotation.Start, DateTimeInvariantFormat.ISO8601);
      // The displayed end is one day before the stored End, so an End on the 11th shows as the
      // 10th.
      var dateTimeEnd = new DateTimeInvariant(gantt.Annotation.End.AddDays(-1), DateTimeInvariantFormat.ISO8601);
      var list = new IInline[3]
      {
         new DateTimeRun(dateTimeStart, TextStyle.Empty),
         new TextRun(" - ", TextStyle.Empty),
         new DateTimeRun(dateTimeEnd, TextStyle.Empty),
      };

      if (!labelText.IsEmpty)
      {
         return TextReplacementModule.ReplaceContent(
            labelText,
            list,
            // Match instances where @date is a standalone word.
            // So it does not match @datex
            @"\B@date\b");
      }
      else
      {
         return Text.FromInlines(list);
      }
   }

   public override bool Equals(object obj)
   {
      return obj is GanttBarLabelCalculation;
   }

   public override int GetHashCode()
   {
      return 254755;
   }

   public class Serializer
      : CompositeSerializer<GanttBarLabelCalculation>
   {
      protected override void Configure()
      {
         SkipConstructor = true;
      }
   }
}
