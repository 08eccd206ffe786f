/*
 * Gives a table object's style the border customization supplied at construction, and writes the
 * style back with WithStaticStyle.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Behavior.Processes;

public sealed class SetTableObjectStaticBorderProcess : IProcess<TableObject, TableObject>
{
    private readonly TableBorderCustomization _borderCustomization;

    public SetTableObjectStaticBorderProcess(TableBorderCustomization borderCustomization)
    {
        _borderCustomization = borderCustomization;
    }

    public TableObject Resolve(TableObject input)
    {
        // The colour processes push onto an existing value, but here the whole customization is
        // handed to WithBorder.
        return _borderCustomization
               .Pipe(input.Style.WithBorder)
               .Pipe(input.WithStaticStyle);
    }
}
