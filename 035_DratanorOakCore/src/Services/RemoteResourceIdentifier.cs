/*
 * Identifies a resource as either a local file path or a remote identifier, and converts it to and
 * from a ResourceItemKey. Local identifiers are stored in keys behind a "[local]" prefix so that
 * the two kinds can be told apart.
 */
using Dratanor.Oak.Core.Resources;

namespace Dratanor.Oak.Core.Services;

public record RemoteResourceIdentifier
{
    public static RemoteResourceIdentifier CreateLocal(string path) => new(path, isLocal: true);
    public static RemoteResourceIdentifier CreateRemote(string rawIdentifier) => new(rawIdentifier, isLocal: false);

    private RemoteResourceIdentifier(string rawIdentifier, bool isLocal)
    {
        RawIdentifier = rawIdentifier;
        IsLocal = isLocal;
    }

    public bool IsLocal { get; }
    public string RawIdentifier { get;  }

    /// <summary>
    /// Only local identifiers have a path. For remote ones this throws instead of returning the raw
    /// identifier.
    /// </summary>
    public string GetPath()
    {
        if (!IsLocal)
        {
            throw new NotSupportedException();
        }

        return RawIdentifier;
    }

    public ResourceItemKey ToKey()
    {
        if (!IsLocal)
        {
            return ResourceItemKey.Create(RawIdentifier);
        }

        // For example, the path "a/b.png" becomes the key "[local]a/b.png". Remote identifiers are
        // stored unchanged.
        return ResourceItemKey.Create("[local]" + RawIdentifier);
    }

    public static RemoteResourceIdentifier FromKey(ResourceItemKey key)
    {
        var identifier = key.ToStringIdentifier();
        
        // Any key text that begins with "[local]" is read back as local with the prefix stripped,
        // which reverses ToKey.
        if (identifier.StartsWith("[local]"))
        {
            return CreateLocal(identifier["[local]".Length..]);
        }

        return CreateRemote(identifier);
    }
}
