/*
 * Normal or Reversed blend direction; Normal is the default zero value.
 */
namespace Dratanor.Oak.Core.Modification.Modifiers;

public enum BlendDirection
{
    Normal,
    Reversed
}
