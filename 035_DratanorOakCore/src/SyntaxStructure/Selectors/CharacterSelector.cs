/*
 * Matches text character nodes whose character equals the one given at construction; other
 * annotation types are rejected.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class CharacterSelector : ISyntaxNodeSelector
{
    private readonly char _character;

    public CharacterSelector(
        char character) =>
        (_character) = (character);

    /// <summary>
    /// This is exact char equality, so 'a' and 'A' differ.
    /// </summary>
    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver) =>
        path.Current.Annotation is TextCharacterAnnotation ch && ch.Character == _character;
}
