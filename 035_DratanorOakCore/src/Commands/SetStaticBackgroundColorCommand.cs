/*
 * Holds a table object key, styling target and background color; throws on a null target or color.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Parameter order puts the key first, unlike the series commands.
/// </summary>
public sealed class SetStaticBackgroundColorCommand(PageObjectKey tableObjectKey, IStaticCustomizationTarget target, IColorPointer background)
{
    public IColorPointer Background { get; } = background ?? throw new ArgumentNullException(nameof(background));
    public PageObjectKey TableObjectKey { get; } = tableObjectKey;
    public IStaticCustomizationTarget Target { get; } = target ?? throw new ArgumentNullException(nameof(target));
}
