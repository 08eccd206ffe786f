/*
 * Accepts only a node that is itself a text character annotation holding exactly the given
 * character; the test is plain char equality, so 'a' does not match 'A'.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using System;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class CharacterSelector : ISyntaxNodeSelector
    {
        private readonly Char _character;

        public CharacterSelector(Char character)
        {
            _character = character;
        }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            var actual = path.Current.Annotation as TextCharacterAnnotation;

            return actual != null && actual.Character == _character;
        }
    }
}
