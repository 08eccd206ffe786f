/*
 * A value key that names a crate by a file path string and compares keys by ordinal equality of
 * that path. Create rejects blank paths, while Empty holds an empty string. The nested serializer
 * stores the path as member 0.
 */
namespace Dratanor.Oak.Core.Templates;

using System;
using System.Diagnostics;
using Dratanor.Serialization.Composites;

[DebuggerDisplay("{DebuggerDisplay, nq}")]
public struct LocalCrateKey : ICrateKey, IEquatable<LocalCrateKey>
{
	public static LocalCrateKey Empty => new (string.Empty);

	public static LocalCrateKey Create(string filepath)
	{
		// A whitespace-only path such as "  " is rejected here, although Empty builds a key with
		// an empty path through the private constructor.
		if (string.IsNullOrWhiteSpace(filepath))
		{
			throw new ArgumentException("Filepath cannot be empty", nameof(filepath));
		}
		return new (filepath);
	}

	private LocalCrateKey(string filepath) => this.Filepath = filepath;

	private string DebuggerDisplay => "LocalCrateKey = " + this.Filepath;

	public string               Filepath { get; }
	/// <summary>
	/// A default instance has a null path, so it reports IsEmpty, but string.Equals(null, "") is
	/// false, so it does not equal Empty.
	/// </summary>
	public bool                 IsEmpty => String.IsNullOrEmpty(this.Filepath);

	public bool                 Equals(ICrateKey other) => other is LocalCrateKey key && this.Equals(key);
	public bool                 Equals(LocalCrateKey other) => string.Equals(this.Filepath, other.Filepath);
	public override bool        Equals(object obj) => obj is LocalCrateKey key && this.Equals(key);
	/// <summary>
	/// A null path hashes to 0, so default instances can sit in hashed collections without
	/// throwing.
	/// </summary>
	public override int         GetHashCode() => this.Filepath?.GetHashCode() ?? 0;
	public override string      ToString() => this.Filepath;

	public static bool       operator == (LocalCrateKey x, LocalCrateKey y) => x.Equals(y);
	public static bool       operator != (LocalCrateKey x, LocalCrateKey y) => !(x == y);

	public sealed class Serializer : CompositeSerializer<LocalCrateKey>
	{
		protected override void Configure()
		{
			base.SkipConstructor = true;
			// Id 0 ties the stored string to Filepath.
			base.RegisterMember<string>(0, "Filepath");
		}
	}
}
