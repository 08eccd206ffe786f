/*
 * Turns a set of possibly overlapping axis breaks into segments cut at their shared boundaries and
 * returns them in ascending order. The breaks are sorted by MinValue and swept once, each checked
 * against the segment on top of a stack. Zero-width pieces are dropped.
 */
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Plotting;
namespace Dratanor.Oak.Core.PlotRendering;

public static class AxisBreakMerger
{
    public static IEnumerable<AxisBreak> MergeAxisBreaks(IEnumerable<AxisBreak> breaks)
    {
        if (breaks.IsEmpty())
        {
            return Enumerable.Empty<AxisBreak>();
        }

        AxisBreak[] array = breaks.OrderBy((AxisBreak x) => x.MinValue).ToArray();
        Stack<AxisBreak> stack = new Stack<AxisBreak>();
        stack.Push(array[0]);
        for (int i = 1; i < array.Length; i++)
        {
            AxisBreak axisBreak = stack.Peek();
            AxisBreak axisBreak2 = array[i];
            // The part of the break below the last segment is already covered by earlier segments.
            if (axisBreak2.MinValue < axisBreak.MinValue)
            {
                if (axisBreak2.MaxValue <= axisBreak.MinValue)
                {
                    continue;
                }

                axisBreak2 = new AxisBreak(axisBreak2.Key, axisBreak.MinValue, axisBreak2.MaxValue, axisBreak2.Size);
            }

            // The break starts at or past the end of the top segment, so it is kept whole.
            if (axisBreak2.MinValue >= axisBreak.MaxValue)
            {
                stack.Push(axisBreak2);
            }
            else if (axisBreak.MaxValue >= axisBreak2.MinValue && axisBreak.MaxValue < axisBreak2.MaxValue)
            {
                // Partial overlap: a top segment of [0,10] and a next break of [5,15] become
                // [0,5], [5,10] and [10,15].
                stack.Pop();
                stack.Push(new AxisBreak(axisBreak.Key, axisBreak.MinValue, axisBreak2.MinValue, axisBreak.Size));
                stack.Push(new AxisBreak(axisBreak.Key, axisBreak2.MinValue, axisBreak.MaxValue, axisBreak.Size));
                stack.Push(new AxisBreak(axisBreak2.Key, axisBreak.MaxValue, axisBreak2.MaxValue, axisBreak2.Size));
            }
            else
            {
                // The break lies inside the top segment. The top is replaced by the part below the
                // break, if any, then the break itself, then the range from the break's end to the
                // top's end.
                stack.Pop();
                if (axisBreak.MinValue < axisBreak2.MinValue)
                {
                    stack.Push(new AxisBreak(axisBreak.Key, axisBreak.MinValue, axisBreak2.MinValue, axisBreak.Size));
                }

                stack.Push(axisBreak2);
                stack.Push(new AxisBreak(axisBreak2.Key, axisBreak2.MaxValue, axisBreak.MaxValue, axisBreak2.Size));
            }
        }

        // Drops zero-span pieces, for example from equal MinValues. Reverse turns the stack's
        // top-first enumeration into ascending order.
        return stack.Where((AxisBreak x) => !x.Span.Equals(0.0)).Reverse();
    }
}
