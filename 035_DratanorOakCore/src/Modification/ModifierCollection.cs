using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification;

/// <summary>
/// The modifiers of a page object in their order; groups hold further modifiers.
/// </summary>
public sealed class ModifierCollection : IDataEquatable<ModifierCollection>
{
    private readonly ImmutableArray<IModifier> _modifiers;

    internal ModifierCollection(ImmutableArray<IModifier> modifiers)
    {
        _modifiers = modifiers.IsDefault ? ImmutableArray<IModifier>.Empty : modifiers;
    }

    public static ModifierCollection Empty { get; } = new(ImmutableArray<IModifier>.Empty);

    public static ModifierCollection Create(params ImmutableArray<IModifier> modifiers) => new(modifiers);

    public static ModifierCollection Create(IEnumerable<IModifier> modifiers) => new(modifiers.ToImmutableArray());

    public int Count => _modifiers.Length;

    public ModifierCollection Add(IModifier modifier) => new(_modifiers.Add(modifier));

    public ModifierCollection AddRange(IEnumerable<IModifier> modifiers) => new(_modifiers.AddRange(modifiers));

    /// <summary>
    /// Every modifier, groups before their members, in order.
    /// </summary>
    public IEnumerable<IModifier> Flatten() => Flatten(_modifiers);

    private static IEnumerable<IModifier> Flatten(ImmutableArray<IModifier> modifiers)
    {
        foreach (var modifier in modifiers)
        {
            yield return modifier;
            if (modifier is ModifierGroup group)
            {
                foreach (var member in Flatten(group.Modifiers))
                {
                    yield return member;
                }
            }
        }
    }

    public ImmutableArray<IModifier> GetFirstLevel() => _modifiers;

    /// <summary>
    /// The modifier with the key, at any depth; null when there is none.
    /// </summary>
    public IModifier? GetModifier(ModifierKey key) => GetModifierAndGroup(key)?.Modifier;

    /// <summary>
    /// The modifier with the key and the group that holds it; the group is null for a modifier on
    /// the first level, and the result null when there is no such modifier.
    /// </summary>
    public GroupedModifier? GetModifierAndGroup(ModifierKey key)
    {
        foreach (var modifier in _modifiers)
        {
            if (modifier.ModifierCore.Key == key)
            {
                return new GroupedModifier(modifier, null!);
            }

            if (modifier is ModifierGroup group && group.GetByKey(key) is { } found)
            {
                return found;
            }
        }

        return null;
    }

    public int IndexOf(IModifier modifier) => _modifiers.IndexOf(modifier);

    public ModifierCollection Insert(int index, IModifier modifier) => new(_modifiers.Insert(index, modifier));

    public bool IsDataEqual(ModifierCollection? other)
    {
        if (ReferenceEquals(this, other)) return true;
        return other is not null
            && _modifiers.Length == other._modifiers.Length
            && _modifiers.Zip(other._modifiers).All(static p => p.First.IsDataEqual(p.Second));
    }

    /// <summary>
    /// Removes the modifiers with the keys, at any depth; returns this collection when none is
    /// found.
    /// </summary>
    public ModifierCollection Remove(ImmutableHashSet<ModifierKey> modifierKeys)
    {
        var root = new ModifierGroup(ModifierCore.Create(), _modifiers);
        var result = root.Remove(modifierKeys);
        return ReferenceEquals(root, result) ? this : new(result.Modifiers);
    }

    /// <summary>
    /// Puts a modifier in the place of another, found by reference at any depth; returns this
    /// collection when the old one is not there.
    /// </summary>
    public ModifierCollection Replace(IModifier oldModifier, IModifier newModifier)
    {
        var (replaced, group) = new ModifierGroup(ModifierCore.Create(), _modifiers).Replace(oldModifier, newModifier);
        return replaced ? new(group.Modifiers) : this;
    }

    public bool TryGetByKey(ModifierKey key, out IModifier modifier) => TryGetByKey(key, out modifier, out _);

    public bool TryGetByKey(ModifierKey key, out IModifier modifier, out Maybe<ModifierGroup> group)
    {
        var found = GetModifierAndGroup(key);
        modifier = found?.Modifier!;
        group = found?.Group is { } g ? new Maybe<ModifierGroup>(g) : Maybe<ModifierGroup>.Empty;
        return found is not null;
    }

    public ModifierCollection WithModifiers(ImmutableArray<IModifier> modifiers) => new(modifiers);

    public sealed class Serializer : CompositeSerializer<ModifierCollection>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<ImmutableArray<IModifier>>(0, nameof(_modifiers));
        }
    }
}
