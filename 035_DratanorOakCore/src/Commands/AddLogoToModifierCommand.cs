using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Resources;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Adds one logo to a modifier.
/// </summary>
public sealed record AddLogoToModifierCommand(ModifierKey ModifierKey, string Name, IResourceItem ResourceItem);
