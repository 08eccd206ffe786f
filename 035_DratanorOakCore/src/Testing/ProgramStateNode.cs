using System.Collections.Immutable;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Testing
{
    /// <summary>
    /// One named part of the program state that a test snapshot reports: named values and the parts
    /// below it.
    /// </summary>
    public class ProgramStateNode
    {
        public ProgramStateNode(string name)
        {
            this.Name = name;
        }

        public ImmutableArray<ProgramStateNode> Children { get; private set; } = ImmutableArray<ProgramStateNode>.Empty;

        public string Name { get; }

        public ImmutableDictionary<string, int> Values { get; private set; } = ImmutableDictionary<string, int>.Empty;

        public sealed class Serializer : CompositeSerializer<ProgramStateNode>
        {
            protected override void Configure()
            {
                SkipConstructor = true;

                RegisterMember<string>(0, nameof(Name));
                RegisterMember<ImmutableArray<ProgramStateNode>>(1, nameof(Children));
                RegisterMember<ImmutableDictionary<string, int>>(2, nameof(Values));
            }
        }
    }
}
