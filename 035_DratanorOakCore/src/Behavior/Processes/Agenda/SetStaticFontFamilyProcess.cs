/*
 * Sets the font family of one static target in an agenda master's style. Resolve wraps the target
 * and the font key in a StaticCustomization and pushes it onto the style's font family settings.
 * The result goes back into the style and then into the resource, with each Pipe step feeding its
 * result into the next call.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Resources.ResourceItems;

namespace Dratanor.Oak.Core.Behavior.Processes.Agenda;

public sealed class SetStaticFontFamilyProcess(FontFamilyKey fontKey, IStaticCustomizationTarget target) : IProcess<AgendaMasterResource, AgendaMasterResource>
{
    public FontFamilyKey FontKey { get; } = fontKey;
    public IStaticCustomizationTarget Target { get; } = target;

    public AgendaMasterResource Resolve(AgendaMasterResource input)
    {
        AgendaMasterResource resource =
            new StaticCustomization<FontFamilyKey>(Target, FontKey)
             .Pipe(input.Style.FontFamily.Push)
             .Pipe(input.Style.WithFontFamily)
             .Pipe(input.WithStaticStyle);

        return resource;
    }
}
