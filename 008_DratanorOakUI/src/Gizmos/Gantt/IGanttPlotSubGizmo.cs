/*
 * A Gantt sub-element with settable highlight and selection flags and a syntax node path; it
 * renders given a hairline thickness.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using System.Windows.Media;

namespace Dratanor.Oak.UI.Gizmos.Gantt
{
    public interface IGanttPlotSubGizmo
    {
        bool IsHighlighted { get; set; }
        bool IsSelected { get; set; }
        ISyntaxNodePath NodePath { get; }

        void Render(DrawingContext drawingContext, double hairline);
    }
}
