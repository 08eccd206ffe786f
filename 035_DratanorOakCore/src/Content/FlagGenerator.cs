using System.Collections.Immutable;
using System.Linq;
using Dratanor.Elements.VectorPath;
using Dratanor.Library.Geometry;
using Dratanor.Library.Serializable.References;

namespace Dratanor.Oak.Core.Content
{
    /// <summary>
    /// The catalogue of flags that FlagRepository reads once: the flags by key, and the key of each object a flag
    /// is known by (its name). Default is the empty "none" flag under FlagRepository.DefaultKey. The flags' path
    /// artwork was generated into this class and is not part of the source, so the catalogue holds the none flag.
    /// </summary>
    public static class FlagGenerator
    {
        public static FlagDefinition Default { get; } = new FlagDefinition(FlagRepository.DefaultKey, "None", new MultiPathData(ImmutableArray<MultiPathDataItem>.Empty, new Size(0, 0)));

        public static ImmutableDictionary<Key, FlagDefinition> Flags { get; } = ImmutableDictionary<Key, FlagDefinition>.Empty.Add(Default.Id, Default);

        public static ImmutableDictionary<object, Key> Keys { get; } = Flags.Values.ToImmutableDictionary(flag => (object)flag.Name, flag => flag.Id);
    }
}
