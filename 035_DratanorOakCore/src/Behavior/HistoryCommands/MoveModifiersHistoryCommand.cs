/*
 * Holds a request to move one or more modifiers of a page object to a position, optionally into a
 * modifier group.
 */
using Dratanor.Oak.Core.Modification;
namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    using System.Collections.Immutable;

    using DocumentModel;

    using Modification;

    public sealed class MoveModifiersHistoryCommand
    {
        /// <summary>
        /// Overload with no target group; it passes null for toGroup.
        /// </summary>
        public MoveModifiersHistoryCommand(ImmutableArray<IModifier> modifier, int index, PageObjectKey pageObjectKey)
            : this(modifier, index, null, pageObjectKey)
        {
        }

        public MoveModifiersHistoryCommand(ImmutableArray<IModifier> modifiers, int index, ModifierKey? toGroup, PageObjectKey pageObjectKey)
        {
            this.Modifier = modifiers;
            this.Index = index;
            this.ToGroup = toGroup;
            this.PageObjectKey = pageObjectKey;
        }

        /// <summary>
        /// Target position, passed unchanged to the move process; this type does not check its
        /// range.
        /// </summary>
        public int Index { get; }

        /// <summary>
        /// Despite the singular name, this holds every modifier to move.
        /// </summary>
        public ImmutableArray<IModifier> Modifier { get; }

        public PageObjectKey PageObjectKey { get; }

        public ModifierKey? ToGroup { get; }
    }
}
