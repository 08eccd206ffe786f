/*
 * Gives a Gantt object a color scheme and also resets its fill color to the scheme's color at
 * indices (0,0). The fill is pushed under a target covering all Gantt processes, not under a
 * caller-supplied one.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetGanttObjectColorSchemeProcess : IProcess<GanttObject,GanttObject>
{
    private readonly IColorSchemePointer _color;
    private readonly IColorSchemeResolver _colorSchemeResolver;
    public SetGanttObjectColorSchemeProcess(IColorSchemePointer color,IColorSchemeResolver colorSchemeResolver)
    {
        _color = color;
        _colorSchemeResolver = colorSchemeResolver;
    }
    public GanttObject Resolve(GanttObject input)
    {
        // The scheme is set first and input reassigned, so the style and WithStyle below work on
        // the object that already has the new scheme.
        input = input.WithColorScheme(_color);
    	var fillColorPointer = _colorSchemeResolver.Resolve(_color).GetColor(0,0);

        // Every process receives this fill, since the target is created here and not passed in.
        return new StaticCustomization<IColorPointer>(new AllGanttProcessCustomizationTarget(),fillColorPointer).
			Pipe(input.Style.FillColor.Push).
			Pipe(input.Style.WithFillColor).
			Pipe(input.WithStyle);
    }
}
