/*
 * Wraps a Guid as a comparable value-type key. CreateUnique draws a fresh Guid and Empty wraps
 * Guid.Empty, while equality, hashing, ToString and the serializer all work on Id alone.
 */
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using System;
using System.Diagnostics;

namespace Dratanor.Oak.Core.Modification.Modifiers
{
    [DebuggerDisplay("{DebuggerDisplay, nq}")]
    public struct CalculatedValueConditionKey : IEquatable<CalculatedValueConditionKey>
    {
        //Static
        public static CalculatedValueConditionKey Empty => new CalculatedValueConditionKey(Guid.Empty);

        public static CalculatedValueConditionKey CreateUnique()
        {
            // Guid.NewGuid makes the key differ from Empty.
            return new CalculatedValueConditionKey(Guid.NewGuid());
        }

        //Constructor
        public CalculatedValueConditionKey(Guid id)
        {
            Id = id;
        }

        //Properties
        private string DebuggerDisplay => $"{nameof(CalculatedValueConditionKey)} = {Id}";

        /// <summary>
        /// A default-constructed struct also holds Guid.Empty here, so it equals Empty.
        /// </summary>
        public Guid Id { get; }

        public bool Equals(CalculatedValueConditionKey other)
        {
            return Id.Equals(other.Id);
        }

        public override bool Equals(object obj)
        {
            // Null or any other type, including a boxed Guid, gives false, so a key never equals
            // its own Id.
            if (obj is CalculatedValueConditionKey)
            {
                var other = (CalculatedValueConditionKey)obj;
                return Equals(other);
            }

            return false;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public override string ToString()
        {
            // Uses the Guid's standard hyphenated text, the same text DebuggerDisplay shows after
            // the type name.
            return Id.ToString();
        }

        public static bool operator ==(CalculatedValueConditionKey x, CalculatedValueConditionKey y)
        {
            return x.Equals(y);
        }

        public static bool operator !=(CalculatedValueConditionKey x, CalculatedValueConditionKey y)
        {
            return !(x == y);
        }

        public sealed class Serializer : CompositeSerializer<CalculatedValueConditionKey>
        {
            protected override void Configure()
            {
                SkipConstructor = true;

                // Only Id is stored, at slot 0.
                RegisterMember<Guid>(0, nameof(Oak.Core.Modification.Modifiers.CalculatedValueConditionKey.Id));
            }
        }
    }
}
