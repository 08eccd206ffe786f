/*
 * Immutable message carrying what a font style change for an auxiliary shape needs: the page
 * object key, the customization target and the font style, all fixed at construction and exposed
 * through get-only properties.
 */
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

public sealed class SetAuxiliaryShapeFontStyleCommand
{
    public SetAuxiliaryShapeFontStyleCommand(
        PageObjectKey pageObjectKey,
        IStaticCustomizationTarget target,
        FontStyle fontStyle)
    {
        FontStyle = fontStyle;
        PageObjectKey = pageObjectKey;
        // Only the target is null-checked here, so a null target throws ArgumentNullException
        // before any handler receives the command.
        Target = target ?? throw new ArgumentNullException(nameof(target));
    }

    public FontStyle FontStyle { get; }

    public PageObjectKey PageObjectKey { get; }

    public IStaticCustomizationTarget Target { get; }
}
