/*
 * Wraps one action Guid as immutable metrics data, built only through Create from either a Guid or
 * its string form.
 */
using System;

namespace Dratanor.Analytics
{
    public sealed class ActionMetricData : IMetricsData
    {
        private ActionMetricData(Guid action)
        {
            Action = action;
        }

        public Guid Action { get; }

        public static ActionMetricData Create(Guid action)
        {
            return new ActionMetricData(action);
        }

        public static ActionMetricData Create(string action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            // Guid.Parse throws FormatException for text that is not a valid Guid.
            return Create(Guid.Parse(action));
        }
    }
}
