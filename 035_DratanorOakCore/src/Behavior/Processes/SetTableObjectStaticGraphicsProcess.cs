/*
 * Replaces the whole graphics customization of a table object's static style: the stored
 * TableGraphicsCustomization is piped into Style.WithGraphics and that style into WithStaticStyle,
 * with no per-target push.
 */
#region Using Directives

using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;

#endregion

namespace Dratanor.Oak.Core.Behavior.Processes;

/// <summary/>
public sealed class SetTableObjectStaticGraphicsProcess(TableGraphicsCustomization graphicsCustomization)
    : IProcess<TableObject, TableObject>
{
    private readonly TableGraphicsCustomization _graphicsCustomization = graphicsCustomization;

    /// <summary/>
    public TableObject Resolve(TableObject input) =>
        _graphicsCustomization
            .Pipe(input.Style.WithGraphics)
            .Pipe(input.WithStaticStyle);
}
