/*
 * Identifies a template by a string id and gives it value equality, ordering against any
 * ITemplateKey, and a composite serializer. Create is the validated way to build a key, while
 * Empty and default instances carry an empty or null id that IsEmpty reports. Equality and hashing
 * use the exact id. Ordering ignores case, and against other key types it falls back to comparing
 * type names.
 */
using System;
using System.Diagnostics;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Templates
{
    [DebuggerDisplay("{" + nameof(DebuggerDisplay) + ", nq}")]
    public struct CloudTemplateKey : ITemplateKey, IComparable<ITemplateKey>, IEquatable<ITemplateKey>, IEquatable<CloudTemplateKey>
    {
        public static CloudTemplateKey Empty => new CloudTemplateKey(string.Empty);

        public static CloudTemplateKey Create(string templateId)
        {
            // Null, empty and whitespace-only ids are rejected, so a key from Create is never
            // IsEmpty; only Empty or default(CloudTemplateKey) are.
            if (string.IsNullOrWhiteSpace(templateId))
            {
                throw new ArgumentException("TemplateId cannot be empty", nameof(templateId));
            }
            return new CloudTemplateKey(templateId);
        }

        private CloudTemplateKey(string templateid)
        {
            TemplateId = templateid;
        }

        private string DebuggerDisplay => "CloudTemplateKey = " + TemplateId;

        public bool IsEmpty => string.IsNullOrEmpty(TemplateId);

        public string TemplateId { get; }

        public int CompareTo(ITemplateKey other)
        {
            // A null key compares as equal rather than throwing.
            if (other == null)
            {
                return 0;
            }
            else if (other is CloudTemplateKey)
            {
                var c = (CloudTemplateKey)other;
                return StringComparer.InvariantCultureIgnoreCase.Compare(TemplateId, c.TemplateId);
            }
            else
            {
                // The result depends only on the two type names, so every CloudTemplateKey falls
                // on the same side of a given other key type.
                return StringComparer.InvariantCultureIgnoreCase.Compare(nameof(CloudTemplateKey), other.GetType().Name);
            }
        }

        public bool Equals(CloudTemplateKey other)
        {
            // Ordinal and case-sensitive; a null id and an empty id are unequal, so Empty differs
            // from default(CloudTemplateKey).
            return string.Equals(TemplateId, other.TemplateId);
        }

        public bool Equals(ITemplateKey other)
        {
            if (other is CloudTemplateKey)
            {
                var c = (CloudTemplateKey)other;
                return Equals(c);
            }
            return false;
        }

        public override bool Equals(object obj)
        {
            if (obj is CloudTemplateKey)
            {
                var c = (CloudTemplateKey)obj;
                return Equals(c);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // A default key's null id hashes to 0, and two null ids are also equal under Equals.
            return TemplateId?.GetHashCode() ?? 0;
        }

        public override string ToString()
        {
            return TemplateId;
        }

        public static bool operator ==(CloudTemplateKey x, CloudTemplateKey y)
        {
            return x.Equals(y);
        }

        public static bool operator !=(CloudTemplateKey x, CloudTemplateKey y)
        {
            return !(x == y);
        }

        public sealed class Serializer : CompositeSerializer<CloudTemplateKey>
        {
            protected override void Configure()
            {
                SkipConstructor = true;
                // TemplateId is the only registered member, under number 0, so it is the whole
                // serialized state of a key.
                RegisterMember<string>(0u, nameof(CloudTemplateKey.TemplateId));
            }
        }
    }
}
