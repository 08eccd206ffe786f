/*
 * Immutable metrics payload of an event type id, string observations and numeric measurements,
 * built only through the Create overloads.
 */
using Dratanor.Analytics;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Behavior;

public sealed class CommandMetricData : IMetricsData
{
    public static CommandMetricData Create(
        Guid eventTypeId,
        IImmutableDictionary<string, string> observations,
        IImmutableDictionary<string, double> measurements)
    {
        return new CommandMetricData(
            eventTypeId, observations, measurements);
    }

    public static CommandMetricData Create(
        Guid eventTypeId,
        IImmutableDictionary<string, string>? values = null)
    {
        // A null values argument becomes an empty dictionary, and measurements are always empty on
        // this path.
        return new CommandMetricData(
            eventTypeId,
            values ?? ImmutableDictionary<string, string>.Empty,
            ImmutableDictionary<string, double>.Empty);
    }

    /// <summary>
    /// The params collection lets callers pass name/value tuples inline or hand over any sequence
    /// of them.
    /// </summary>
    public static CommandMetricData Create(
        Guid eventTypeId,
        params IEnumerable<(string name, string value)> values)
    {
        // The pairs become observations; a name repeated with a different value makes
        // ToImmutableDictionary throw.
        return Create(
            eventTypeId,
            values.ToImmutableDictionary(x => x.name, x => x.value));
    }

    private CommandMetricData(
        Guid eventTypeId,
        IImmutableDictionary<string, string> observations,
        IImmutableDictionary<string, double> measurements)
    {
        EventTypeId = eventTypeId;
        Observations = observations;
        Measurements = measurements;
    }

    public Guid EventTypeId { get; }

    public IImmutableDictionary<string, double> Measurements { get; }

    public IImmutableDictionary<string, string> Observations { get; }
}
