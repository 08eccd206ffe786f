/*
 * Clones a modifier collection by passing each top-level modifier through the modifier cloner.
 * GenerateKeyMap merges their maps into one, and CloneWithKeyMap replaces each modifier with its
 * clone under a given map.
 */
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Cloning;

public sealed class ModifierCollectionUniqueCloner : IUniqueCloner<ModifierCollection>
{
    private readonly IUniqueCloner<IModifier> _modifierCloner;
    
    public ModifierCollectionUniqueCloner(IUniqueCloner<IModifier> modifierCloner)
    {
        _modifierCloner = modifierCloner ?? throw new ArgumentNullException(nameof(modifierCloner));
    }

    public ModifierCollection CloneWithKeyMap(ModifierCollection original, KeyMap keyMap)
    {
        // GetFirstLevel is evaluated once on the incoming collection; Replace's result is
        // reassigned on each pass, so every replacement builds on the previous one.
        foreach (var modifier in original.GetFirstLevel())
        {
            var newModifier = _modifierCloner.CloneWithKeyMap(modifier, keyMap);
            original = original.Replace(modifier, newModifier);
        }

        return original;
    }

    public KeyMap GenerateKeyMap(ModifierCollection original)
    {
        var builder = KeyMap.CreateBuilder();
        foreach (var modifier in original.GetFirstLevel())
        {
            builder.Add(_modifierCloner.GenerateKeyMap(modifier));
        }
        return builder.Create();
    }
}
