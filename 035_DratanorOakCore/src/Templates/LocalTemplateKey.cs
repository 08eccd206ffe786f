/*
 * Template key holding a single file path, serialized through its nested CompositeSerializer.
 * Values come from Create, which rejects blank paths, or from Empty. A default struct holds a null
 * path, which equality, hashing, IsEmpty and ToString all tolerate. Ordering ignores case, but
 * equality is case-sensitive.
 */
using System.Diagnostics;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// Local path used as a template key.
/// </summary>
[DebuggerDisplay("{DebuggerDisplay, nq}")]
public readonly struct LocalTemplateKey
    : ITemplateKey
{
    public sealed class Serializer : CompositeSerializer<LocalTemplateKey>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<string>(0, nameof(Filepath));
        }
    }
    private LocalTemplateKey(string filepath)
    {
        Filepath = filepath;
    }

    public static LocalTemplateKey Empty => new LocalTemplateKey(string.Empty);
    public static LocalTemplateKey Create(string filepath)
    {
        if (string.IsNullOrWhiteSpace(filepath))
        {
            throw new ArgumentException("Filepath cannot be empty", nameof(filepath));
        }

        return new LocalTemplateKey(filepath);
    }

    /// <summary>
    /// Relative to 'LocalTemplatesPath' 
    /// </summary>
    public string Filepath { get; }
    /// <summary>
    /// IsEmpty is true both for Empty, which holds an empty string, and for a default struct, which
    /// holds null.
    /// </summary>
    public bool IsEmpty => string.IsNullOrEmpty(Filepath);

    private string DebuggerDisplay => $"LocalTemplateKey = {Filepath}";
    
    public int CompareTo(ITemplateKey? other)
    {
        // A null argument compares as 0 instead of ordering before or after this key.
        if (other is null)
        {
            return 0;
        }

        // For a key of another type, the comparison is between the type names, for example
        // "LocalTemplateKey" against the other key's class name, rather than between paths.
        if (other is not LocalTemplateKey path)
        {
            return StringComparer.InvariantCultureIgnoreCase.Compare(nameof(LocalTemplateKey), other.GetType().Name);
        }

        // The comparison ignores case, so "A.pptx" and "a.pptx" compare as 0 even though Equals
        // reports them as different.
        return StringComparer.InvariantCultureIgnoreCase.Compare(Filepath, path.Filepath);
    }

    public bool Equals(ITemplateKey? other)
    {
        if (other is LocalTemplateKey path)
        {
            return Equals(path);
        }

        return false;
    }

    public bool Equals(LocalTemplateKey other)
    {
        // On a default struct Filepath is null, so the static comparison is used.
        return string.Equals(Filepath, other.Filepath);
    }

    public override bool Equals(object? obj)
    {
        if (obj is LocalTemplateKey path)
        {
            return this.Equals(path);
        }

        return false;
    }

    public override int GetHashCode()
    {
        // A default struct's null Filepath hashes to 0.
        return Filepath?.GetHashCode() ?? 0;
    }

    public static bool operator ==(LocalTemplateKey x, LocalTemplateKey y)
    {
        return x.Equals(y);
    }

    public static bool operator !=(LocalTemplateKey x, LocalTemplateKey y)
    {
        // Inequality is defined through ==, so it follows the same case-sensitive rule as Equals.
        return (x == y) == false;
    }

    public override string ToString()
    {
        // A default struct returns null here.
        return Filepath;
    }
}
