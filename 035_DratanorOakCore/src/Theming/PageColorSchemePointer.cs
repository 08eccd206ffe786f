/*
 * Stateless pointer to the page color scheme. Every instance equals every other, whichever Equals
 * overload is used, and all instances share hash 1. Create and the public constructor both make a
 * new instance that behaves the same way. The nested Serializer registers no members, so the
 * serialized form carries no data.
 */
using System.Diagnostics;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Theming
{
    /// <remarks>
    /// Note that this is sealed, but cannot be readonly struct. Due to serialization etc it must be 
    /// possible to make new fields in later versions of Oak.
    /// </remarks>
    [DebuggerDisplay("{DebuggerDisplay, nq}")]
    public sealed class PageColorSchemePointer : IColorSchemePointer
    {
        public static PageColorSchemePointer Create()
        {
            return new PageColorSchemePointer();
        }


        public PageColorSchemePointer()
        {
        }

        private string DebuggerDisplay
        {
            get
            {
                return this.ToString();
            }
        }

        public bool Equals(IColorSchemePointer other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (other is null)
            {
                return false;
            }
            // There are no fields to compare, so the type check alone decides equality.
            return other is PageColorSchemePointer;
        }

        public bool Equals(PageColorSchemePointer other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Any non-null instance is equal.
            return other is not null;
        }

        public override bool Equals(object other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The type pattern is false for null, so null is not equal without a separate check.
            return other is PageColorSchemePointer;
        }

        public override int GetHashCode()
        {
            // A constant hash matches Equals, which treats all instances as equal.
            return 1;
        }

        public override string ToString()
        {
            return "PageColorSchemePointer";
        }

        public sealed class Serializer : CompositeSerializer<PageColorSchemePointer>
        {
            /// <summary>
            /// Nothing is registered, because the type has no state to write.
            /// </summary>
            protected override void Configure()
            {
            }
        }
    }
}
