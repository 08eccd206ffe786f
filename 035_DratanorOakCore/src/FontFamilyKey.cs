using System.Diagnostics;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core;

/// <summary>
/// Reference structure for FontFamily that is efficient to compare and use as a key within collections.
/// </summary>
[DebuggerDisplay("{" + nameof(DebuggerDisplay) + ",nq}")]
public readonly struct FontFamilyKey(string invariantName) : IEquatable<FontFamilyKey>
{
    // this should not be used, but perhaps notice should be made that it is used historically somewhere,
    // if the situation should arise where it is encountered.
    private const string c_resolveFromPresentation = "__resolve__";

    /// <summary>
    /// Only default(FontFamilyKey) has a null InvariantName, because the constructor rejects null,
    /// empty and whitespace names.
    /// </summary>
    public static readonly FontFamilyKey Invalid = default;
    /// <summary>
    /// This is the one key that holds the reserved "__resolve__" name; ToString shows it with its
    /// own label.
    /// </summary>
    public static readonly FontFamilyKey ResolveFromPresentation = new(c_resolveFromPresentation);

    /// <summary>
    /// The key keeps only the invariant name, so two families with the same invariant name give
    /// equal keys.
    /// </summary>
    public static FontFamilyKey Create(ImmutableFontFamily fontFamily)
    {
        if (fontFamily is null)
            throw new ArgumentNullException(nameof(fontFamily));

        return new FontFamilyKey(fontFamily.InvariantName);
    }

    private string DebuggerDisplay => ToString();
    /// <summary>
    /// The check runs whenever the constructor is called, so any key other than default has a
    /// non-blank name.
    /// </summary>
    public string InvariantName { get; } = string.IsNullOrWhiteSpace(invariantName) ? throw new ArgumentException($"{nameof(string.IsNullOrWhiteSpace)}, value=[{invariantName}]", nameof(invariantName)) : invariantName;

    #region IEquatable<FontFamilyKey> Members

    /// <inheritdoc/>
    public bool Equals(FontFamilyKey other) => InvariantName == other.InvariantName;

    #endregion

    /// <inheritdoc/>
    public override bool Equals(object? obj)
    {
        // Boxed keys compare by name; any other type, null included, is never equal.
        if (obj is FontFamilyKey key)
            return Equals(key);
        else
            return false;
    }

    /// <inheritdoc/>
    public override int GetHashCode() => InvariantName?.GetHashCode() ?? 0;

    /// <inheritdoc/>
    public override string ToString()
    {
        // A null name can only come from default or from deserialization, which skips the
        // constructor.
        if (InvariantName is null)
            return "Key = [Invalid]";
        else if (InvariantName == c_resolveFromPresentation)
            return "Key = [Resolve from presentation]";
        else
    return $"Key = '{InvariantName}'";
    } // ToString

    #region Operators

    public static bool operator ==(FontFamilyKey x, FontFamilyKey y) => x.Equals(y);

    public static bool operator !=(FontFamilyKey x, FontFamilyKey y) => !(x == y);
    #endregion

    #region Serializer

    public sealed class Serializer : CompositeSerializer<FontFamilyKey>
    {
        protected override void Configure()
        {
            //this is important to remember, because there are equatable structs that may have
            //no constructor or default (parameterless) constructor and the results are unusual -
            //they are returned with no members set, rather than throwing an exception.
            SkipConstructor = true;
            // Member 0 is the only stored field. Changing its index or type would break data
            // already saved.
            RegisterMember<string>(0, nameof(FontFamilyKey.InvariantName));
        }
    }

    #endregion
}
