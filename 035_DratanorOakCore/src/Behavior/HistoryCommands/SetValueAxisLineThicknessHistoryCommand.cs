/*
 * Read-only request to set the line thickness of one value axis. A null thickness throws
 * ArgumentNullException, while the axis key is stored as given.
 */
using System;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    [Obsolete]
    public sealed class SetValueAxisLineThicknessHistoryCommand
    {
        public SetValueAxisLineThicknessHistoryCommand(ModableValue<double> thickness, ValueAxisKey valueAxisKey)
        {
            Thickness = thickness ?? throw new ArgumentNullException(nameof(thickness));
            ValueAxisKey = valueAxisKey;
        }

        public ModableValue<double> Thickness { get; }
        public ValueAxisKey ValueAxisKey { get; }
    }
}
