/*
 * Redirects stored type identifier strings to other identifiers when they are read. Mappings can
 * be added until the shared freeze lock is frozen. Lookups strip the version, culture and public
 * key token from the incoming identifier before matching, and return the input unchanged when
 * nothing matches.
 */
using System.Text.RegularExpressions;
using Dratanor.Serialization.Resolvers;

namespace Dratanor.Serialization;

internal sealed partial class DynamicTypeForwarder : IDynamicTypeForwarder
{
    private readonly ITypeAnalyzer _analyzer;
    private readonly FreezeLock _freezeLock;
    /// <summary>
    /// Created on the first registration and stays null if nothing is registered, which the lookup
    /// allows for.
    /// </summary>
    private Dictionary<string, string> _map;

    [GeneratedRegex(", Version=([0-9]+.[0-9]+.[0-9]+.[0-9]+), Culture=neutral, PublicKeyToken=[a-z0-9]+", RegexOptions.Compiled)]
    private static partial Regex CleanerRegex();

    public DynamicTypeForwarder(FreezeLock freezeLock, ITypeAnalyzer analyzer)
    {
        _analyzer = analyzer ?? throw new ArgumentNullException(nameof(analyzer));
        _freezeLock = freezeLock ?? throw new ArgumentNullException(nameof(freezeLock));
    }
    public void RegisterDynamicTypeForwarding(string sourceIdentifier, string targetIdentifier)
    {
        _freezeLock.ThrowIfFrozen();

        _map ??= [];
        // Dictionary.Add throws on a repeated source identifier, so each source maps to only one
        // target.
        _map.Add(sourceIdentifier, targetIdentifier);
    }

    public void RegisterDynamicTypeForwarding<TTarget>(string sourceIdentifier)
    {
        var targetType       = typeof(TTarget);
        // The target identifier comes from the type analyzer, so it has the same format the
        // analyzer produces elsewhere.
        var targetIdentifier = _analyzer.FindTypeIdentifier(targetType);
        RegisterDynamicTypeForwarding(sourceIdentifier, targetIdentifier);
    }

    public string TransformDynamicType(string typeIdentifier)
    {
        ArgumentNullException.ThrowIfNull(typeIdentifier);

        var cleanTypeIdentifier = CleanerRegex().Replace(typeIdentifier, string.Empty);
        if (_map?.TryGetValue(cleanTypeIdentifier, out var target) is true)
            return target;

        // On a miss, the original identifier is returned with its assembly details intact.
        return typeIdentifier;
    }
}
