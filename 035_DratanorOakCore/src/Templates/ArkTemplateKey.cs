/*
 * Identifies an Ark template by slide Guid, and keeps equality and ordering consistent with that
 * Guid. Create rejects Guid.Empty, but the positional constructor does not check it. Keys of
 * another type are never equal to this one, and they sort by type name.
 */
using Dratanor.Data.Infrastructure;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Templates
{
    public readonly record struct ArkTemplateKey(Guid SlideId) : ITemplateKey
    {
        public static ArkTemplateKey Create(Guid slideId)
        {
            if (slideId == Guid.Empty)
            {
                throw new ArgumentException($"{nameof(SlideId)} cannot be empty", nameof(slideId));
            }

            return new ArkTemplateKey(slideId);
        }

        public int CompareTo(ITemplateKey? other)
        {
            if (other is null)
            {
                // A null key compares as equal rather than as smaller or larger.
                return 0;
            }

            if (other is not ArkTemplateKey arkTemplateKey)
            {
                // Mixed key types sort by comparing the literal name ArkTemplateKey with the other
                // type's name, ignoring case.
                return StringComparer.InvariantCultureIgnoreCase.Compare(nameof(ArkTemplateKey), other.GetType().Name);
            }

            return SlideId.CompareTo(arkTemplateKey.SlideId);
        }

        public bool Equals(ITemplateKey? other)
        {
            if (other is ArkTemplateKey arkTemplateKey)
            {
                // This calls the record struct's generated Equals, which compares SlideId.
                return Equals(arkTemplateKey);
            }

            return false;
        }

        public override string ToString()
        {
            return SlideId.ToString();
        }
    }
}
