/*
 * Holds the key of the value axis whose scale should be reset.
 */
namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    using Modification.Modifiers;

    public sealed class ResetValueAxisScaleHistoryCommand
    {
        public ResetValueAxisScaleHistoryCommand(ValueAxisKey valueAxisKey)
        {
            this.ValueAxisKey = valueAxisKey;
        }

        public ValueAxisKey ValueAxisKey { get; }
    }
}
