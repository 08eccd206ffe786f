/*
 * Applies a milestone style to a Gantt object by pushing its fill color and then its marker kind,
 * both under one customization target, onto the object's existing style. The result is a copy of
 * the object with the combined style.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetGanttMilestoneStyleProcess : IProcess<GanttObject,GanttObject>
{
    public SetGanttMilestoneStyleProcess(IStaticCustomizationTarget target,GanttMilestoneStyle style)
    {
        Target = target;
        Style = style;
    }

    public GanttMilestoneStyle Style { get; }
    public IStaticCustomizationTarget Target { get; }

    public GanttObject Resolve(GanttObject input)
    {
        // Both steps build on this local: each reassignment feeds the next step, so the marker
        // change is pushed onto the style that already carries the new fill color.
        var style = input.Style;
        
        style = new StaticCustomization<IColorPointer>(Target,Style.FillColor).
            Pipe(style.FillColor.Push).
            Pipe(style.WithFillColor);

        // The method groups here are bound to the style already updated above; binding them to
        // input.Style instead would drop the fill color change.
        style = new StaticCustomization<MarkerKind>(Target,Style.Marker).
            Pipe(style.MarkerKind.Push).
            Pipe(style.WithMarkerKind);
        
        return input.WithStyle(style);
    }
}
