/*
 * Accepts a node when the modifier referenced by the key exists in the ambient context and that
 * modifier's core selector accepts the same path, context and resolver.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class ModifierSelector : ISyntaxNodeSelector
    {
        private readonly ModifierKey _key;

        public ModifierSelector(ModifierKey key)
        {
            _key = key;
        }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            // Validation comes first and && stops there, so an unknown key yields false before any
            // resolve is tried.
            return ambientContext.ValidateExternalReference<ModifierKey, IModifier>(_key) &&
                ambientContext.ResolveExternalReference<ModifierKey, IModifier>(_key).ModifierCore.GetCoreSelector().Accepts(path, ambientContext, propertyResolver);
        }
    }
}
