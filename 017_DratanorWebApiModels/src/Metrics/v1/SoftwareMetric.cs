/*
 * Describes one session's usage metrics for a piece of software: a session id, a software id and a
 * System.Version, plus an optional client id, an optional user id and an immutable list of events.
 * Instances come only from Create. WithEvent builds a new metric with one more event and leaves
 * the current one as it is, so every instance passes the same constructor checks. The type is
 * marked obsolete in favour of the version 2 type, which uses ReleaseVersion.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.WebApi.Models.Metrics.v1
{
    [Obsolete("Use version 2 of SoftwareMetric instead")]
    public class SoftwareMetric : ISoftwareMetric
    {
        /// <summary>
        /// Holds the same URN that the Schema property returns, for use inside the assembly.
        /// </summary>
        internal const string c_schema = "urn:schemas-dratanor:metrics.softwaremetric.v1";

        public static SoftwareMetric Create(string sessionId, string softwareId, Version version, string? clientId = null, string? userId = null,
            IImmutableList<ISoftwareMetricEvent>? events = null)
        {
            return new(sessionId, softwareId, version, clientId, userId, events);
        }

        private SoftwareMetric(string sessionId, string softwareId, Version version, string? clientId = null, string? userId = null,
            IImmutableList<ISoftwareMetricEvent>? events = null)
        {
            // Whitespace-only ids are rejected as well, and both cases throw ArgumentNullException
            // rather than ArgumentException.
            if (string.IsNullOrWhiteSpace(sessionId)) throw new ArgumentNullException(nameof(sessionId), "SessionId must have a valid value");
            if (string.IsNullOrWhiteSpace(softwareId)) throw new ArgumentNullException(nameof(softwareId), "SoftwareId must have a valid value");
            
            SessionId = sessionId;
            SoftwareId = softwareId;
            Version = version ?? throw new ArgumentNullException(nameof(version));
            
            ClientId = clientId;
            UserId = userId;
            
            // A null events argument keeps the empty-list initialiser of Events, so Events is not
            // null after a null argument; a non-null list is stored as given.
            if (events != null)
            {
                Events = events;
            }
        }

        public string? ClientId { get; }

        public IImmutableList<ISoftwareMetricEvent> Events { get; } = ImmutableList<ISoftwareMetricEvent>.Empty;

        public string Schema => "urn:schemas-dratanor:metrics.softwaremetric.v1";

        public string SessionId { get; }

        public string SoftwareId { get; }

        public string? UserId { get; }
        
        /// <summary>
        /// Release version of software measured, as semantic version as int Major.Minor.Patch.Revision and specified by <see cref="Version"/>
        /// </summary>
        public Version Version { get; }
        
        #region Equality members

        /// <exclude />
        public override bool Equals(object? obj)
        {
            var metric = obj as SoftwareMetric;
            // ClientId is part of both equality and the hash, so metrics differing only in client
            // id compare unequal.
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
            // The hash leaves out Events, so metrics that differ only in their events share a
            // hash, while Equals still tells them apart by comparing events in order.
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
            // Events.Add returns a new list with the event at the end, and this metric keeps its
            // old list. The new metric goes back through the constructor checks.
            return new SoftwareMetric(SessionId, SoftwareId, Version, ClientId, UserId, Events.Add(softwareMetricEvent));
        }
    }
}
