using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Testing
{
    /// <summary>
    /// One named part of the program state that a test snapshot reports: named values and the parts
    /// below it. It is filled with collection initializers, as nodes or as name and value pairs.
    /// </summary>
    public class ProgramStateNode : IEnumerable<ProgramStateNode>
    {
        public ProgramStateNode(string name)
        {
            this.Name = name;
        }

        public ImmutableArray<ProgramStateNode> Children { get; private set; } = ImmutableArray<ProgramStateNode>.Empty;

        public string Name { get; }

        public ImmutableDictionary<string, int> Values { get; private set; } = ImmutableDictionary<string, int>.Empty;

        public void Add(ProgramStateNode child)
        {
            this.Children = this.Children.Add(child);
        }

        /// <summary>
        /// Setting a name again replaces its value.
        /// </summary>
        public void Add(string name, int value)
        {
            this.Values = this.Values.SetItem(name, value);
        }

        public IEnumerator<ProgramStateNode> GetEnumerator()
        {
            return ((IEnumerable<ProgramStateNode>)this.Children).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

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
