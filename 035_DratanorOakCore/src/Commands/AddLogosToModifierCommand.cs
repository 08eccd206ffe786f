using System.Collections.Immutable;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Resources;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Adds several logos to a modifier at once.
/// </summary>
public sealed record AddLogosToModifierCommand(ModifierKey ModifierKey, ImmutableArray<(string Name, IResourceItem ResourceItem)> Logos);
