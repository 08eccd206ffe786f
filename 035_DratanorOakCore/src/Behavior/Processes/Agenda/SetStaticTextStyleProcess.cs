/*
 * Applies a data text style to one static target of an agenda master. The style's
 * ApplyDataTextStyle derives a new static style from the target and the set mode. Resolve hands
 * that style to WithStaticStyle and returns the resource it produces.
 */
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Resources.ResourceItems;
using Dratanor.Oak.Core.SyntaxStructure.Modules;

namespace Dratanor.Oak.Core.Behavior.Processes.Agenda;

public sealed class SetStaticTextStyleProcess(IStaticCustomizationTarget target, TextStyleSetMode textStyleMode) : IProcess<AgendaMasterResource, AgendaMasterResource>
{
    private readonly IStaticCustomizationTarget _target = target;
    private readonly TextStyleSetMode _textStyleMode = textStyleMode;

    public AgendaMasterResource Resolve(AgendaMasterResource input)
    {
        IStaticAgendaObjectStyle objectStyle = input.Style
            .ApplyDataTextStyle(_target, _textStyleMode);

        return input.WithStaticStyle(objectStyle);
    }
}
