/*
 * Builds the label for a Gantt process from the nearest process annotation on the path, using the
 * same scheme as the bar label. An ISO 8601 range runs from Start to the day before End. It is
 * substituted for a standalone @date in the label data, or returned alone when there is no label
 * data. With no process annotation the label is empty.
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

public sealed class GanttProcessLabelCalculation : ILabelCalculation
{
    public static GanttProcessLabelCalculation Instance => new GanttProcessLabelCalculation();

    public Text Calculate(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        var gantt = path.GetClosest<GanttProcessAnnotation>();

        if (gantt == null)
            return Text.Empty;

        var labelText = gantt.Annotation.LabelData;

        var start = new DateTimeInvariant(gantt.Annotation.Start, DateTimeInvariantFormat.ISO8601);
        // End is moved back one day, so an End on the 11th displays as the 10th.
        var end = new DateTimeInvariant(gantt.Annotation.End.AddDays(-1), DateTimeInvariantFormat.ISO8601);
        var inlines = new IInline[]
        {
            new DateTimeRun(start, TextStyle.Empty),
            new TextRun(" - ", TextStyle.Empty),
            new DateTimeRun(end, TextStyle.Empty),
        };

        if (!labelText.IsEmpty)
        {
            // \B requires a non-word character or the start of the text before the @, so a@date is
            // not replaced; \b rejects @datex.
            return TextReplacementModule.ReplaceContent(
                labelText,
                inlines,
                // Match instances where @date is a standalone word.
                // So it does not match @datex
                @"\B@date\b");
        }
        else
        {
            return Text.FromInlines(inlines);
        }
    }

    public override bool Equals(object obj)
    {
        return obj is GanttProcessLabelCalculation;
    }

    public override int GetHashCode()
    {
        return 254724;
    }

    public class Serializer
        : CompositeSerializer<GanttProcessLabelCalculation>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
