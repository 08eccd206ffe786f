namespace Dratanor.Oak.Core.Modification.Modifiers;

/// <summary>
/// A modifier that adds graphics of its own to the nodes it targets: icons, flags, charts, shapes.
/// </summary>
public interface IModifierGraphicsProducer : IModifier
{
}
