/*
 * Version 2 of the software metric carries the same session, software, client, user and event
 * data, but the release version is a ReleaseVersion and the event list is an explicit constructor
 * argument. One Create overload takes a prepared event list and the other starts from an empty
 * one. WithEvent returns a new metric with an event appended. Equality compares every field, with
 * events compared in order.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.WebApi.Models.Metrics.v2
{
    public class SoftwareMetric : ISoftwareMetric
    {
        /// <summary>
        /// The same URN as Schema, kept as a constant for use inside the assembly.
        /// </summary>
        internal const string c_schema = "urn:schemas-dratanor:metrics.softwaremetric.v2";

        /// <summary>
        /// The events list comes before the optional ids here, so clientId and userId are passed
        /// after it.
        /// </summary>
        public static SoftwareMetric Create(string sessionId, string softwareId, ReleaseVersion version, IImmutableList<ISoftwareMetricEvent> events, string? clientId = null, string? userId = null)
        {
            return new(sessionId, softwareId, version, events, clientId, userId);
        }

        public static SoftwareMetric Create(string sessionId, string softwareId, ReleaseVersion version, string? clientId = null, string? userId = null)
        {
            return new(sessionId, softwareId, version, ImmutableList<ISoftwareMetricEvent>.Empty, clientId, userId);
        }

        private SoftwareMetric(string sessionId, string softwareId, ReleaseVersion version, IImmutableList<ISoftwareMetricEvent> events, string? clientId = null, string? userId = null)
        {
            // sessionId and softwareId must contain a non-whitespace character; either failure
            // throws ArgumentNullException with a message.
            if (string.IsNullOrWhiteSpace(sessionId)) throw new ArgumentNullException(nameof(sessionId), "SessionId must have a valid value");
            if (string.IsNullOrWhiteSpace(softwareId)) throw new ArgumentNullException(nameof(softwareId), "SoftwareId must have a valid value");
            
            SessionId = sessionId;
            SoftwareId = softwareId;
            Version = version ?? throw new ArgumentNullException(nameof(version));
            
            ClientId = clientId;
            UserId = userId;
            // The list is stored as given. The overload without events passes ImmutableList.Empty,
            // so Events starts empty in that case.
            Events = events;
        }

        public string? ClientId { get; }

        public IImmutableList<ISoftwareMetricEvent> Events { get; }

        public string Schema => "urn:schemas-dratanor:metrics.softwaremetric.v2";

        public string SessionId { get; }

        public string SoftwareId { get; }

        public string? UserId { get; }
        
        /// <summary>
        /// Release version of software measured, as semantic version. Uses <see cref="ReleaseVersion"/>
        /// </summary>
        public ReleaseVersion Version { get; }
        
        #region Equality members

        /// <exclude />
        public override bool Equals(object? obj)
        {
            var metric = obj as SoftwareMetric;
            return metric != null
                   && SessionId == metric.SessionId
                   && SoftwareId == metric.SoftwareId
                   && Version.Equals(metric.Version)
                   && ClientId == metric.ClientId
                   && UserId == metric.UserId
                   && Events.SequenceEqual(metric.Events);
        }

        /// <exclude />
        public override int GetHashCode()
        {
            // Events are not hashed, so metrics that differ only in their events share a hash
            // while Equals still separates them. Version relies on ReleaseVersion's own
            // GetHashCode.
            var hashCode = 159125849;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(SessionId);
            hashCode = hashCode * -1521134295 + EqualityComparer<string?>.Default.GetHashCode(SoftwareId);
            hashCode = hashCode * -1521134295 + Version.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string?>.Default.GetHashCode(ClientId);
            hashCode = hashCode * -1521134295 + EqualityComparer<string?>.Default.GetHashCode(UserId);
            return hashCode;
        }

        #endregion

        public SoftwareMetric WithEvent(ISoftwareMetricEvent softwareMetricEvent)
        {
            // Appending goes through the constructor again, so the new metric is checked like any
            // other and this one stays unchanged.
            return new SoftwareMetric(SessionId, SoftwareId, Version, Events.Add(softwareMetricEvent), ClientId, UserId);
        }
    }
}
