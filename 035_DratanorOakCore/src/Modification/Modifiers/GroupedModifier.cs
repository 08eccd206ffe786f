namespace Dratanor.Oak.Core.Modification.Modifiers
{
    /// <summary>
    /// Modifier that is part of a <see cref="ModifierGroup"/>.
    /// </summary>
    /// <param name="Modifier">Modifier</param>
    /// <param name="Group">group</param>
    public record GroupedModifier(
        IModifier Modifier,
        ModifierGroup Group
    );
}
