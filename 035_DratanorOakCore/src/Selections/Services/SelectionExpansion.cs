namespace Dratanor.Oak.Core.Selections.Services;

/// <summary>
/// Enum with members of the two types of changes you can do when changing selections.
/// <para>You can either expand som existing selection or you can contract som existing selection</para>
/// </summary>
public enum SelectionExpansion
{
    Expansion,
    Contraction
}
