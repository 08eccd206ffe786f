/*
 * Holds a literal text fragment of a number mask along with a visibility flag, compares instances
 * by text alone, and serializes both values through a nested composite serializer.
 */
namespace Dratanor.Data.NumberFormatting;


using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Infrastructure.Primitives;
using Dratanor.Serialization;
using Library.Serializable;


[DebuggerDisplay("Number placeholder '{Content}' IsVisible: {IsVisible}")]
public sealed class TextPlaceholder : IValueMaskPlaceholder
{
	public TextPlaceholder(string content, bool isVisible)
	{
		Content = content;
		IsVisible = isVisible;
	}


	public string Content { get; }


	public bool IsVisible { get; }


	/// <summary>
	/// Equality compares only Content, so two placeholders that differ just in IsVisible count as
	/// equal.
	/// </summary>
	public bool Equals(TextPlaceholder other)
	{
		return Content == other.Content;
	}


	public override bool Equals(object obj)
	{
		if (obj is null)
		{
			return false;
		}

		if (ReferenceEquals(this, obj))
		{
			return true;
		}

		return obj is TextPlaceholder other && Equals(other);
	}


	/// <summary>
	/// A constant hash stays consistent with that equality for any pair of equal instances.
	/// </summary>
	public override int GetHashCode()
	{
		return 1;
	}


	public sealed class Serializer :
		Serialization.Composites.CompositeSerializer<TextPlaceholder>
	{
		protected override void Configure()
		{
			SkipConstructor = true;

			RegisterMember<string>(0u, "Content");
			RegisterMember<bool>(1u, "IsVisible");
		}
	}
}
