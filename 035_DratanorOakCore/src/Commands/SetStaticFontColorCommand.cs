/*
 * Holds a table object key, styling target and font color pointer for a static font color change;
 * construction throws on a null target or color.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Commands;

public sealed class SetStaticFontColorCommand(PageObjectKey tableObjectKey, IStaticCustomizationTarget target, IColorPointer fontColor)
{
    public IColorPointer FontColor { get; } = fontColor ?? throw new ArgumentNullException(nameof(fontColor));
    public PageObjectKey TableObjectKey { get; } = tableObjectKey;
    public IStaticCustomizationTarget Target { get; } = target ?? throw new ArgumentNullException(nameof(target));
}
