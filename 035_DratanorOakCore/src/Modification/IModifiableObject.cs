namespace Dratanor.Oak.Core.Modification;

/// <summary>
/// Marks objects that modifiers, filters and plot definitions are made of and that the editors
/// change by building new instances.
/// </summary>
public interface IModifiableObject
{
}
