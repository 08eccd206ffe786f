using Dratanor.Oak.Core.Tables.Dimensions;

namespace Dratanor.Oak.Core.Agenda;

/// <summary>
/// A column of an agenda and whether its master shows it.
/// </summary>
public sealed record AgendaStructureColumnResult(AgendaStructureColumnKey Key, DimensionVisibility Visibility);
