using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Theming;

/// <summary>
/// Layers an alpha value over an existing <see cref="IColorPointer"/> while preserving the pointer's slot identity.
/// </summary>
public sealed class AlphaColorPointer : IColorPointer, IEquatable<IColorPointer>
{
	#region Creation

	/// <summary>
	/// Initializes a new instance wrapping <paramref name="inner"/> with <paramref name="alpha"/>.
	/// </summary>
	public AlphaColorPointer(IColorPointer inner, byte alpha)
	{
		// Unlike Create, the constructor does not normalize, so it will wrap literal colors or
		// other wrappers as given.
		this.Inner = inner ?? throw new ArgumentNullException(nameof(inner));
		this.Alpha = alpha;
	}

	#endregion

	#region Properties

	/// <summary>
	/// Gets the alpha channel.
	/// </summary>
	public byte Alpha { get; }

	/// <summary>
	/// Gets the wrapped color pointer.
	/// </summary>
	public IColorPointer Inner { get; }

	#endregion

	#region Helpers

	/// <summary>
	/// Creates a pointer with an alpha value; literal colors take the alpha directly, other slots with 255 alpha stay unwrapped.
	/// </summary>
	public static IColorPointer Create(IColorPointer inner, byte alpha)
	{
		// Without this check, a null inner with alpha 255 would fall through and be returned as
		// null.
		if(inner is null)
			throw new ArgumentNullException(nameof(inner));

		// Nested wrappers are flattened, so the new alpha replaces the old one rather than
		// compounding. Wrapping a 128-alpha wrapper with 64 yields the inner slot at 64.
		if(inner is AlphaColorPointer alphaPointer)
			inner = alphaPointer.Inner;

		// Literal colors absorb the alpha into their ARGB value, and None ignores it. Other slots
		// at 255 stay unwrapped, so they still equal the plain slot.
		return inner switch
		{
			NoneColorPointer => inner,
			ColorPointer color => ColorPointer.FromArgb(alpha, color.R, color.G, color.B),
			_ => alpha == 255 ? inner : new AlphaColorPointer(inner, alpha)
		};
	}

	/// <summary>
	/// Removes a layered-alpha wrapper, or makes a translucent literal color opaque.
	/// </summary>
	public static IColorPointer StripAlpha(IColorPointer pointer)
		=> pointer switch
		{
			AlphaColorPointer alphaPointer => alphaPointer.Inner,
			ColorPointer { A: not 255 } color => ColorPointer.FromRgb(color.R, color.G, color.B),
			_ => pointer
		};

	/// <summary>
	/// Gets the alpha carried by the pointer, or null when it carries none.
	/// </summary>
	public static byte? GetExplicitAlpha(IColorPointer pointer)
		=> pointer switch
		{
			AlphaColorPointer alphaPointer => alphaPointer.Alpha,
			ColorPointer color => color.A,
			_ => null
		};

	#endregion

	#region Comparisons

	/// <summary>
	/// Compares alpha-layered pointers by inner color and alpha.
	/// </summary>
	public bool Equals(AlphaColorPointer? other)
		=> other is not null && (ReferenceEquals(other, this) || (this.Alpha == other.Alpha && this.Inner.Equals(other.Inner)));

	/// <summary>
	/// Compares pointers by inner color and alpha.
	/// </summary>
	public bool Equals(IColorPointer? other)
		=> other is AlphaColorPointer pointer && Equals(pointer);

	/// <inheritdoc/>
	public override bool Equals(object? other) => other is AlphaColorPointer pointer && Equals(pointer);

	/// <inheritdoc/>
	public override int GetHashCode() => HashCode.Combine(this.Inner, this.Alpha);

	/// <summary>
	/// Checks pointer equality.
	/// </summary>
	public static bool operator ==(AlphaColorPointer? left, AlphaColorPointer? right)
		=> left is not null ? left.Equals(right) : right is null;

	/// <summary>
	/// Checks pointer inequality.
	/// </summary>
	public static bool operator !=(AlphaColorPointer? left, AlphaColorPointer? right)
		=> !(left == right);

	#endregion

	#region Serializer

	/// <summary>
	/// Serializes alpha-layered color pointers without running their constructor.
	/// </summary>
	public sealed class Serializer : CompositeSerializer<AlphaColorPointer>
	{
		#region Overrides

		/// <inheritdoc/>
		protected override void Configure()
		{
			// The constructor's null check does not run when reading, so Inner is taken as stored.
			base.SkipConstructor = true;
			// Members are registered by index 0 and 1, and saved data depends on these indices.
			base.RegisterMember<IColorPointer>(0, nameof(AlphaColorPointer.Inner));
			base.RegisterMember<byte>(1, nameof(AlphaColorPointer.Alpha));
		}

		#endregion
	}

	#endregion
}
