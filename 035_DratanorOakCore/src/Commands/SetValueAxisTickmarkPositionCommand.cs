using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Positional record pairing a tickmark position with the value axis it applies to.
/// </summary>
public record SetValueAxisTickmarkPositionCommand(
   TickmarkPosition TickmarkPosition,
   ValueAxisKey ValueAxisKey);
