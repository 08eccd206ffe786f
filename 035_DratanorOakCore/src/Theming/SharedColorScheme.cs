/*
 * Wraps a shareable color scheme and forwards Key, Name and GetColor to it. Equality is decided by
 * the inner scheme's Equals, and every IsDataEqual overload ends in that same check. The
 * IResourceItem overload narrows to IColorScheme, then to SharedColorScheme, returning false at
 * the first mismatch. The serializer stores only the inner scheme, under tag 1, and keeps tag 0
 * registered as obsolete.
 */
using System;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Windows.Media;
using Dratanor.Data.Infrastructure;
using Dratanor.Library;
using Dratanor.Oak.Core.Resources;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Theming
{
	[DebuggerDisplay("{" + nameof(DebuggerDisplay) + ", nq}")]
	public sealed class SharedColorScheme : IColorScheme, IDataEquatable<SharedColorScheme>, IEquatable<SharedColorScheme>
	{
		public SharedColorScheme(IShareableColorScheme innerScheme)
		{
			InnerScheme = innerScheme;
		}

		private string DebuggerDisplay => $"{nameof(SharedColorScheme)}, {nameof(Name)} = {Name}, {nameof(Key)} = {Key}";

		public IShareableColorScheme InnerScheme { get; }

		public ResourceItemKey Key => InnerScheme.Key;

		public string Name => InnerScheme.Name;

		public bool Equals(SharedColorScheme other)
		{
			if (other is null)
			{
				return false;
			}

			if (ReferenceEquals(other, this))
			{
				return true;
			}

			// Two wrappers are equal exactly when their inner schemes are, so equality is only as
			// strict as IShareableColorScheme's Equals.
			return InnerScheme.Equals(other.InnerScheme);
		}

		public override bool Equals(object other)
		{
			if (other is null)
			{
				return false;
			}

			if (ReferenceEquals(other, this))
			{
				return true;
			}

			// When the type test fails the method returns, so scheme is assigned on every path
			// that reaches the typed Equals below.
			if (other is SharedColorScheme scheme is false)
			{
				return false;
			}

			return Equals(scheme);
		}

		public Color GetColor(int seriesIndex, int seriesCount) => InnerScheme.GetColor(seriesIndex, seriesCount);
		/// <summary>
		/// Name is read from InnerScheme, so the hash depends only on the inner scheme, which keeps
		/// it consistent with Equals.
		/// </summary>
		public override int GetHashCode() => HashCode.Combine(Name, InnerScheme);

		public bool IsDataEqual(IColorScheme other)
		{
			if (other is SharedColorScheme s is false)
				return false;

			return IsDataEqual(s);
		}

		public bool IsDataEqual(IResourceItem other)
		{
			if (other is IColorScheme scheme is false)
				return false;

			return IsDataEqual(scheme);
		}

		public bool IsDataEqual(SharedColorScheme other) => Equals(other);

		public sealed class Serializer : CompositeSerializer<SharedColorScheme>
		{
			protected override void Configure()
			{
				SkipConstructor = true;

				// Tag 0 stays reserved, so the inner scheme is read and written under tag 1.
				RegisterObsolete(0);

				RegisterMember<IShareableColorScheme>(1, nameof(SharedColorScheme.InnerScheme));
			}
		}
	}
}
