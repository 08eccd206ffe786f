using System;
using Dratanor.Oak.Core.Resources;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Calculation;

/// <summary>
/// A container for carrying an image resource key
/// </summary>
public sealed class CalculatedValueImageContainer : IEquatable<CalculatedValueImageContainer>
{
	/// <summary>
	/// Initializes a new instance of the <see cref="CalculatedValueImageContainer"/> class with the given image key.
	/// </summary>
	public CalculatedValueImageContainer(ResourceItemKey imageKey)
	{
		// Any key is accepted, including ResourceItemKey.Empty, which is what new conditions start
		// with.
		ImageKey = imageKey;
	}

	/// <summary>
	/// Gets the resource key for the image.
	/// </summary>
	public ResourceItemKey ImageKey { get; }

	#region IEquatable<CalculatedValueImageContainer>

	/// <inheritdoc/>
	public bool Equals(CalculatedValueImageContainer? other)
	{
		// Reference check first so comparing an instance with itself skips the key comparison.
		if (other == this)
			return true;

		if (other is null)
			return false;

		// Equality rests on the image key alone, matching GetHashCode below.
		return ImageKey.Equals(other.ImageKey);
	}

	/// <inheritdoc/>
	public override bool Equals(object? obj)
	{
		// The same type test routes to the typed Equals, so both overloads agree.
		return obj == this || (obj is not null && obj is CalculatedValueImageContainer other && Equals(other));
	}

	/// <inheritdoc/>
	public override int GetHashCode()
	{
		// Hashes only the key so equal containers produce equal hashes.
		return HashCode.Combine(ImageKey);
	}

	#endregion IEquatable<CalculatedValueImageContainer>

	#region.. Adjustments ..

	/// <summary>
	/// Creates a new <see cref="CalculatedValueImageContainer"/> with the new ImageKey.
	/// </summary>
	public CalculatedValueImageContainer WithImageKey(ResourceItemKey imageKey)
	{
		// The container is immutable; changes always produce a new instance.
		return new CalculatedValueImageContainer(imageKey);
	}

	#endregion

	#region Serializer

	/// <summary>
	/// A serializer that serializes <see cref="CalculatedValueImageContainer"/>.
	/// </summary>
	public sealed class Serializer : CompositeSerializer<CalculatedValueImageContainer>
	{
		/// <inheritdoc/>
		protected override void Configure()
		{
			// Instances are rebuilt from registered members without running the constructor.
			SkipConstructor = true;

			// Member id 0 is part of the saved format; changing it breaks reading existing files.
			RegisterMember<ResourceItemKey>(0u, nameof(ImageKey));
		}
	}

	#endregion Serializer
}
