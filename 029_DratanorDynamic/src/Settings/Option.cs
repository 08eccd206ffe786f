using System;
using Dratanor.Library.Extensions;
using Dratanor.Library.Serializable.References;

namespace Dratanor.Dynamic.Settings
{
    /// <summary>
    /// This class is used to represent an immutable collection of meta data about an option.
    /// </summary>
    public abstract class Option : IEquatable<Option>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Option"/> class.
        /// </summary>
        /// <param name="id"> The id of the <see cref="Option"/>. </param>
        protected Option(Key id)
        {
            // The ID is get-only and set once here. Equality and hashing rest on it alone, so an
            // option keeps its hash while stored in keyed collections.
            ID = id;
        }

        /// <summary>
        /// Gets the <see cref="Key"/> of the option.
        /// </summary>
        public Key ID { get; }

        /// <summary>
        /// Gets the name of the option.
        /// </summary>
        public abstract string Name { get; }

        /// <inheritdoc />
        public bool Equals(Option other)
        {
            if (other is null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // Typed equality compares IDs only, and Name plays no part. The static object.Equals
            // call also covers IDs that are null.
            return Equals(ID, other.ID);
        }

        /// <inheritdoc />
        public sealed override bool Equals(object obj)
        {
            if (obj is null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            // Equality through object also requires the exact same runtime type, so subclasses
            // with the same ID differ on this path.
            if (obj.GetType() != GetType())
                return false;

            return Equals((Option) obj);
        }

        /// <inheritdoc />
        public sealed override int GetHashCode()
        {
            // The hash is derived from the ID only, matching Equals, so equal options always hash
            // alike.
            return ID.GetHashCode();
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // The ID text goes through Truncate with a length of 10 before it is shown next to the
            // name.
            var id = ID.ToString().Truncate(10, true);
            
            return Name + " (ID = " + id + ")";
        }

        /// <summary>
        /// Determines whether the specified <see cref="Option"/>s are equal.
        /// </summary>
        /// <param name="left"> The first <see cref="Option"/> to check. </param>
        /// <param name="right"> The second <see cref="Option"/> to check. </param>
        /// <returns> <c>true</c> if the given options are equal; otherwise, <c>false</c>. </returns>
        public static bool operator ==(Option left, Option right)
        {
            // The static object.Equals call handles null on either side: two nulls are equal, a
            // single null is not, and otherwise the call reaches Equals(object).
            return Equals(left, right);
        }

        /// <summary>
        /// Determines whether the specified <see cref="Option"/>s are not equal.
        /// </summary>
        /// <param name="left"> The first <see cref="Option"/> to check. </param>
        /// <param name="right"> The second <see cref="Option"/> to check. </param>
        /// <returns> <c>true</c> if the given options are not equal; otherwise, <c>false</c>. </returns>
        public static bool operator !=(Option left, Option right)
        {
            return !Equals(left, right);
        }
    }
}
