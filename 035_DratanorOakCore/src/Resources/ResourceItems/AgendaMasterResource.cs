/*
 * Immutable resource item that bundles an agenda's structure, design and static style under one
 * resource key. Create starts from a standard structure with the level column shown and an empty
 * style. The With methods copy the item with one part swapped and keep the key. Equality compares
 * all four parts, while hashing uses the key alone. The serializer writes the parts as members 0
 * to 3 and restores them without running the constructor.
 */
using System;
using System.Diagnostics;
using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.Agenda;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Resources.ResourceItems;

[DebuggerDisplay("{" + nameof(DebuggerDisplay) + ", nq}")]
public sealed class AgendaMasterResource : IResourceItem, IDataEquatable<IResourceItem>, IEquatable<AgendaMasterResource>
{
    public static AgendaMasterResource Create(ResourceItemKey key, IAgendaDesign design)
    {
        // The level column is switched on explicitly in the standard structure that every new
        // master starts from.
        var structure = StandardAgendaStructure.Create().WithColumnVisibility(AgendaColumnKeys.Structure.Level, true);

        return new AgendaMasterResource(key, structure, design, StaticAgendaObjectStyle.Empty);
    }

    public AgendaMasterResource(ResourceItemKey key, IAgendaStructure structure, IAgendaDesign design, IStaticAgendaObjectStyle style)
    {
        Key = key;
        Structure = structure;
        Design = design;
        Style = style;
    }

    private string DebuggerDisplay => $"{nameof(AgendaMasterResource)} : {Name} => [{Key}]";

    public IAgendaDesign Design { get; }
    public ResourceItemKey Key { get; }
    public string Name => "Agenda master";
    public IAgendaStructure Structure { get; }
    public IStaticAgendaObjectStyle Style { get; }

    public bool Equals(AgendaMasterResource? other)
    {
        if (ReferenceEquals(this, other))
            return true;

        return other is not null
            && Key == other.Key
            && Structure.Equals(other.Structure)
            && Design.Equals(other.Design)
            && Style.Equals(other.Style);
    }

    public override bool Equals(object? obj) => obj is AgendaMasterResource other && Equals(other);
    /// <summary>
    /// Items that are equal always share a key, so hashing the key alone keeps hash codes
    /// consistent with Equals.
    /// </summary>
    public override int GetHashCode() => Key.GetHashCode();

    /// <summary>
    /// Any other kind of resource item, or null, counts as unequal.
    /// </summary>
    public bool IsDataEqual(IResourceItem? other)
        => other is AgendaMasterResource res && Equals(res);

    /// <summary>
    /// The key is kept, so a collection that stores the copy with AddResource replaces the earlier
    /// version.
    /// </summary>
    public AgendaMasterResource WithDesign(IAgendaDesign @new)
        => new AgendaMasterResource(Key, Structure, @new, Style);

    public AgendaMasterResource WithStaticStyle(IStaticAgendaObjectStyle @new)
        => new AgendaMasterResource(Key, Structure, Design, @new);

    public AgendaMasterResource WithStructure(IAgendaStructure @new)
        => new AgendaMasterResource(Key, @new, Design, Style);

    public sealed class Serializer : CompositeSerializer<AgendaMasterResource>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<ResourceItemKey>(0, nameof(Key));
            RegisterMember<IAgendaStructure>(1, nameof(Structure));
            RegisterMember<IAgendaDesign>(2, nameof(Design));
            RegisterMember<IStaticAgendaObjectStyle>(3, nameof(Style));
        }
    }
}
