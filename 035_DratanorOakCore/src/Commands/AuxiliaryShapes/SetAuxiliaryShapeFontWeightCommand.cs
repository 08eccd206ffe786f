/*
 * Immutable message for changing the font weight of an auxiliary shape's text, holding the page
 * object key, the customization target and the font weight passed to the constructor.
 */
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

public sealed class SetAuxiliaryShapeFontWeightCommand
{
    public SetAuxiliaryShapeFontWeightCommand(
        PageObjectKey pageObjectKey,
        IStaticCustomizationTarget target,
        FontWeight fontWeight)
    {
        FontWeight = fontWeight;
        PageObjectKey = pageObjectKey;
        // The target is stored as given, with no null check, as in the underline command.
        Target = target;
    }

    public FontWeight FontWeight { get; }

    public PageObjectKey PageObjectKey { get; }

    public IStaticCustomizationTarget Target { get; }
}
