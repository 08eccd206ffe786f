/*
 * Read-only request to set where the tickmarks sit on one value axis, holding the tickmark
 * position and the axis key exactly as passed.
 */
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class SetValueAxisTickmarkPositionHistoryCommand
    {
        public SetValueAxisTickmarkPositionHistoryCommand(TickmarkPosition tickmarkPosition, ValueAxisKey valueAxisKey)
        {
            TickmarkPosition = tickmarkPosition;
            ValueAxisKey = valueAxisKey;
        }

        public TickmarkPosition TickmarkPosition { get; }
        public ValueAxisKey ValueAxisKey { get; }
    }
}
