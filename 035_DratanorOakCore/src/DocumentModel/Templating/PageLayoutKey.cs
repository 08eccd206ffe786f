using System;
using System.Diagnostics;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.DocumentModel.Templating
{
	/// <summary>
	/// As a struct, default(PageLayoutKey) holds Guid.Empty, so it equals Empty and reports IsEmpty
	/// as true.
	/// </summary>
	[DebuggerDisplay("{DebuggerDisplay, nq}")]
	public struct PageLayoutKey : IEquatable<PageLayoutKey>
	{
		/// <summary>
		///     Create a key instance based on the provided value.
		/// </summary>
		/// <remarks>
		///     This method is rarely needed. The reference to a key will normally come from the <see cref="PageLayout.Key"/>
		///     or <see cref="Page.GetKey(Dratanor.Oak.Core.DocumentModel.PageObjectKey)"/> methods.
		/// </remarks>
		public PageLayoutKey(Guid id)
		{
			Id = id;
		}

		private string DebuggerDisplay =>
			"PageLayoutKey = " + Id;

		/// <summary>
		/// 	The empty key, a key that can be used to indicate the key of an item that doesn't exist or is unresolved.
		/// </summary>
		public static PageLayoutKey Empty => new PageLayoutKey(Guid.Empty);

		/// <summary>
		///     Get the Guid of this document object reference.
		/// </summary>
		public Guid Id { get; }

		/// <summary>
		/// 	Returns true if this key represents a not existing key (<see cref="Empty"/>).
		/// </summary>
		public bool IsEmpty => Id == Guid.Empty;

		/// <summary>
		///     Create a key instance out of the guid.
		/// </summary>
		public static PageLayoutKey Create(Guid guid)
		{
			return new PageLayoutKey(guid);
		}

		/// <summary>
		///     Create a unique document key that has no reference.
		/// </summary>
		/// <remarks>
		///     Note that the created key does not refer to anything in the page.
		///     It is valid to try to locate something in the page by this key,
		///     but it will fail at that time.
		/// </remarks>
		public static PageLayoutKey CreateUnique()
		{
			return new PageLayoutKey(Guid.NewGuid());
		}

		/// <summary>
		/// Equality depends only on Id. Two keys built from the same Guid are equal, and
		/// GetHashCode follows Id, so keys work as dictionary keys.
		/// </summary>
		public bool Equals(PageLayoutKey other)
		{
			return Id.Equals(other.Id);
		}

		public override bool Equals(object obj)
		{
			// A null or a boxed value of any other type returns false rather than throwing.
			if (!(obj is PageLayoutKey))
			{
				return false;
			}
			var pageObjectKey = (PageLayoutKey) obj;
			return Equals(pageObjectKey);
		}

		/// <summary>
		/// Guid.Parse throws on null or malformed text. This reads the format that
		/// ToSerializedString writes.
		/// </summary>
		public static PageLayoutKey FromSerializedString(string value)
		{
			return new PageLayoutKey(Guid.Parse(value));
		}

		public override int GetHashCode()
		{
			return Id.GetHashCode();
		}

		public string ToSerializedString()
		{
			return Id.ToString();
		}

		public override string ToString()
		{
			return Id.ToString();
		}

		public static bool operator ==(PageLayoutKey x, PageLayoutKey y)
		{
			return x.Equals(y);
		}

		public static bool operator !=(PageLayoutKey x, PageLayoutKey y)
		{
			return !(x == y);
		}

		public sealed class Serializer : CompositeSerializer<PageLayoutKey>
		{
			/// <inheritdoc />
			protected override void Configure()
			{
				SkipConstructor = true;
				// Id is registered under index 0. Keep the indexes stable; retired indexes stay
				// reserved with RegisterObsolete, as in PageSlot.
				RegisterMember<Guid>(0, nameof(PageLayoutKey.Id));
			}
		}
	}
}
