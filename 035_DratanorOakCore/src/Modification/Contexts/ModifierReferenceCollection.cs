/*
 * Resolves modifier keys against the wrapped ModifierCollection. ResolveReference throws
 * KeyNotFoundException when the key is absent, while ValidateReference only reports whether the
 * lookup succeeds.
 */
using System.Collections.Generic;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public class ModifierReferenceCollection : ISyntaxExternalReferenceResolver<ModifierKey, IModifier>
    {
        /// <summary>
        /// Each lookup goes to this collection at call time; no result is cached here.
        /// </summary>
        private readonly ModifierCollection _modifiers;

        public ModifierReferenceCollection(ModifierCollection modifiers)
        {
            _modifiers = modifiers;
        }

        private bool TryResolveReference(
            ModifierKey key,
            out IModifier result)
        {
            return _modifiers.TryGetByKey(
                key,
                out result);
        }

        public IModifier ResolveReference(ModifierKey key)
        {
            if (!TryResolveReference(key, out var reference))
            {
                throw new KeyNotFoundException();
            }

            return reference;
        }

        public bool ValidateReference(ModifierKey key)
        {
            return _modifiers.TryGetByKey(key, out var reference);
        }
    }
}
