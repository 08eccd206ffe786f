/*
 * Rewrites the project so that only the value axis whose key equals the given key gets the given
 * tickmark position. The visitor base walks the project and hands each value axis settings object
 * to VisitValueAxis.
 */
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;

namespace Dratanor.Oak.Core.Behavior.Processes
{
    public sealed class SetValueAxisTickmarkPositionProcess : ProjectVisitorProcess
    {
        private readonly TickmarkPosition _tickmarkPosition;
        private readonly ValueAxisKey _valueAxisKey;

        public SetValueAxisTickmarkPositionProcess(TickmarkPosition tickmarkPosition, ValueAxisKey valueAxisKey)
        {
            _tickmarkPosition = tickmarkPosition;
            _valueAxisKey = valueAxisKey;
        }

        /// <summary>
        /// Extension point to visit value axis settings
        /// </summary>
        /// <param name="valueAxisSettings">The value axis settings.</param>
        /// <returns></returns>
        protected override ValueAxisSettings VisitValueAxis(ValueAxisSettings valueAxisSettings)
        {
            // Non-matching axes are returned unchanged, so every other value axis keeps its
            // current tickmark position.
            if (valueAxisSettings.Key != _valueAxisKey)
            {
                return valueAxisSettings;
            }

            return valueAxisSettings.WithTickMarkPosition(_tickmarkPosition);
        }
    }
}
