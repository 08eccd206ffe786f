/*
 * Sets the font weight of one static target in an agenda master's style. Resolve pushes the
 * weight, wrapped as an actual font weight value for that target, onto the style. It returns the
 * resource that WithStaticStyle builds from it.
 */
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Resources.ResourceItems;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Behavior.Processes.Agenda;

public sealed class SetStaticFontWeightProcess(FontWeight fontWeight, IStaticCustomizationTarget target) 
    : IProcess<AgendaMasterResource, AgendaMasterResource>
{
    public FontWeight FontWeight { get; } = fontWeight;
    public IStaticCustomizationTarget Target { get; } = target;

    public AgendaMasterResource Resolve(AgendaMasterResource input) =>
        input.WithStaticStyle(input.Style.PushFontWeight(Target, new ActualFontWeightValue(FontWeight)));
}
