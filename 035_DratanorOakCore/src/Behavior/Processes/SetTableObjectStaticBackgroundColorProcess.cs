/*
 * Sets a table object's background colour for one styling target. It pushes a static customization
 * onto the existing Background setting of its style, then writes the style back with
 * WithStaticStyle.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Behavior.Processes;

public sealed class SetTableObjectStaticBackgroundColorProcess : IProcess<TableObject, TableObject>
{
    private readonly IColorPointer _background;
    private readonly IStaticCustomizationTarget _target;

    public SetTableObjectStaticBackgroundColorProcess(IColorPointer background, IStaticCustomizationTarget target)
    {
        // Both arguments are checked for null here, and Resolve checks its input as well. A
        // missing value therefore fails with ArgumentNullException before the pipe chain starts.
        _background = background ?? throw new ArgumentNullException(nameof(background));
        _target = target ?? throw new ArgumentNullException(nameof(target));
    }

    public TableObject Resolve(TableObject input)
    {
        if (input == null) throw new ArgumentNullException(nameof(input));

        return new StaticCustomization<IColorPointer>(_target, _background)
               .Pipe(input.Style.Background.Push)
               .Pipe(input.Style.WithBackground)
               .Pipe(input.WithStaticStyle);
    }
}
