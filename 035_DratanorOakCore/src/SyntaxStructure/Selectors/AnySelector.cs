using System.Collections.Immutable;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
/// A selector that applies matching if any of its selectors matches the given node.
/// </summary>
public sealed class AnySelector : ISyntaxNodeSelector, IEquatable<AnySelector>
{
	private readonly ImmutableArray<ISyntaxNodeSelector> _selectors;

	/// <summary>
	/// Creates a new <see cref="AnySelector" /> from the provided selectors.
	/// </summary>
	/// <param name="selectors">The selectors to apply.</param>
	/// <returns>A new <see cref="AnySelector" />.</returns>
	public static AnySelector Create(IEnumerable<ISyntaxNodeSelector> selectors) => new(selectors.ToImmutableArray());

	/// <summary>
		/// Creates a new <see cref="AnySelector" /> from the provided selectors.
		/// </summary>
		/// <param name="selectors">The selectors to apply.</param>
		/// <returns>A new <see cref="AnySelector" />.</returns>
		public static AnySelector Create(params ImmutableArray<ISyntaxNodeSelector> selectors) => new(selectors);

		/// <summary>
		/// Initializes a new instance of the <see cref="AnySelector" /> class.
		/// </summary>
		/// <param name="selectors">The selectors to apply.</param>
		private AnySelector(ImmutableArray<ISyntaxNodeSelector> selectors) => _selectors = selectors;

		/// <inheritdoc />
		public Boolean Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
		{
			// Short-circuits on the first accepting selector; an empty list matches nothing,
			// unlike AllSelector.
			foreach (var selector in _selectors)
				if (selector.Accepts(path, ambientContext, propertyResolver))
					return true;

			return false;
		}

	/// <inheritdoc />
	public Boolean Equals(AnySelector? other)
	{
		if (ReferenceEquals(this, other))
			return true;
		if (other is null)
			return false;

		// Order-sensitive, so the same selectors in another order compare unequal.
		return _selectors.SequenceEqual(other._selectors);
	}

	/// <inheritdoc />
	public override Boolean Equals(Object? obj) => obj is AnySelector other && Equals(other);

	/// <inheritdoc />
	public override Int32 GetHashCode()
	{
		var hash = new HashCode();
		// A default array cannot be enumerated, so it hashes as empty.
		if (!_selectors.IsDefault)
		{
			foreach (var selector in _selectors)
				hash.Add(selector);
		}

		return hash.ToHashCode();
	}
}
