/*
 * Sets the FontStyle value of one static target in an agenda master's style. Resolve pushes the
 * value, wrapped as an actual font style value for that target, onto the style. It returns the
 * resource that WithStaticStyle builds from it.
 */
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Resources.ResourceItems;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Behavior.Processes.Agenda;

public sealed class SetStaticFontItalicProcess(FontStyle fontStyle, IStaticCustomizationTarget target) 
    : IProcess<AgendaMasterResource, AgendaMasterResource>
{
    public FontStyle FontStyle { get; } = fontStyle;
    public IStaticCustomizationTarget Target { get; } = target;

    public AgendaMasterResource Resolve(AgendaMasterResource input) =>
        input.WithStaticStyle(input.Style.PushFontStyle(Target, new ActualFontStyleValue(FontStyle)));
}
