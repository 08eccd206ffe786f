/*
 * Records one event of a given type at a point in time, with string observations and numeric
 * measurements keyed by name. When the time or the data are omitted, the Create overloads fill in
 * DateTimeOffset.Now and empty dictionaries. The With methods return copies with one value
 * replaced or added. Equality ignores dictionary order, while the hash uses only type and time.
 */
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.WebApi.Models.Metrics.v1
{
    public class SoftwareMetricEvent : ISoftwareMetricEvent
    {
        internal const string c_schema = "urn:schemas-dratanor:metrics.softwaremetricevent.v1";

        public static SoftwareMetricEvent Create(Guid eventTypeId)
        {
            // The time is read when Create runs, so two events made this way usually differ in
            // EventTime and compare unequal.
            return Create(eventTypeId, DateTimeOffset.Now);
        }

        public static SoftwareMetricEvent Create(Guid eventTypeId, DateTimeOffset timeStamp)
        {
            return Create(eventTypeId, timeStamp, ImmutableDictionary<string, string>.Empty,  ImmutableDictionary<string, double>.Empty);
        }

        public static SoftwareMetricEvent Create(Guid eventTypeId, DateTimeOffset timeStamp, IImmutableDictionary<string, string> observations, IImmutableDictionary<string, double> measurements)
        {
            return new SoftwareMetricEvent(eventTypeId, timeStamp, observations, measurements);
        }

        public static SoftwareMetricEvent Create(Guid eventTypeId, IImmutableDictionary<string, string> observations, IImmutableDictionary<string, double> measurements)
        {
            return Create(eventTypeId, DateTimeOffset.Now, observations, measurements);
        }

        private SoftwareMetricEvent(Guid eventTypeId, DateTimeOffset eventTime, IImmutableDictionary<string, string> observations, IImmutableDictionary<string, double> measurements)
        {
            EventTypeId = eventTypeId;
            EventTime = eventTime;
            Observations = observations;
            Measurements = measurements;
        }

        public DateTimeOffset EventTime { get; }

        public Guid EventTypeId { get; }

        public IImmutableDictionary<string, double> Measurements { get; }

        public IImmutableDictionary<string, string> Observations { get; }

        public string Schema => "urn:schemas-dratanor:metrics.softwaremetricevent.v1";

        #region Equality members

        /// <exclude />
        public override bool Equals(object? obj)
        {
            if (obj is SoftwareMetricEvent metricEvent)
            {
                return EventTypeId.Equals(metricEvent.EventTypeId)
                       && EventTime == metricEvent.EventTime
                       && Measurements.OrderBy(x => x.Key).SequenceEqual(metricEvent.Measurements.OrderBy(x=> x.Key))
                       && Observations.OrderBy(x => x.Key).SequenceEqual(metricEvent.Observations.OrderBy(x=> x.Key));
            }

            return false;
        }

        /// <exclude />
        public override int GetHashCode()
        {
            // Only type and time feed the hash, so events with different observations or
            // measurements can share a hash. Equal events still hash alike because both fields are
            // checked in Equals.
            var hashCode = 112345361;
            hashCode = hashCode * -1521134295 + EventTypeId.GetHashCode();
            hashCode = hashCode * -1521134295 + EventTime.GetHashCode();
            return hashCode;
        }

        #endregion

        public SoftwareMetricEvent WithEventTime(DateTimeOffset eventTime)
        {
            return new SoftwareMetricEvent(EventTypeId, eventTime, Observations, Measurements);
        }

        public SoftwareMetricEvent WithMeasurement(string key, double measurementValue)
        {
            // With the default ImmutableDictionary, Add throws if the key already exists with a
            // different value and returns the dictionary unchanged when the value is the same.
            // WithObservation behaves the same way.
            return new SoftwareMetricEvent(EventTypeId, EventTime, Observations, Measurements.Add(key, measurementValue));
        }

        public SoftwareMetricEvent WithObservation(string key, string observationValue)
        {
            return new SoftwareMetricEvent(EventTypeId, EventTime, Observations.Add(key, observationValue), Measurements);
        }
    }
}
