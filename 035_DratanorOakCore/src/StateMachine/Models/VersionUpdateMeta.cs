/*
 * Immutable description of an update from one version to another, with its installer url and
 * release notes, compared by value.
 */
using Dratanor.Foundation;
using Dratanor.WebApi.Models;
using System;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.StateMachine.Models
{
    public class VersionUpdateMeta : IEquatable<VersionUpdateMeta>
    {
        /// <summary>
        /// From, To and msiUrl are required; release notes are stored as passed.
        /// </summary>
        public VersionUpdateMeta(AppVersion from, AppVersion to, string msiUrl, ImmutableArray<VersionReleaseNote> releaseNotes)
        {
            From = from ?? throw new ArgumentNullException(nameof(from));
            To = to ?? throw new ArgumentNullException(nameof(to));
            MsiUrl = msiUrl ?? throw new ArgumentNullException(nameof(msiUrl));

            ReleaseNotes = releaseNotes;
        }

        public AppVersion From { get; }

        public string MsiUrl { get; }

        public ImmutableArray<VersionReleaseNote> ReleaseNotes { get; }

        public AppVersion To { get; }

        public bool Equals(VersionUpdateMeta? other)
        {
            // A null other is unequal; From, To and MsiUrl compare with their own Equals.
            return other is not null &&
                   From.Equals(other.From) &&
                   ReleaseNotes.Equals(other.ReleaseNotes) &&
                   To.Equals(other.To) &&
                   MsiUrl.Equals(other.MsiUrl);
        }

        public override bool Equals(object? obj) => Equals(obj as VersionUpdateMeta);

        /// <summary>
        /// Release notes are hashed one by one, in order, after From, To and MsiUrl.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = new HashCode();
            hashCode.Add(From);
            hashCode.Add(To);
            hashCode.Add(MsiUrl);

            foreach (var note in ReleaseNotes) hashCode.Add(note);

            return hashCode.ToHashCode();
        }
    }
}
