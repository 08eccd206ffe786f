using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Resources;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Replaces the logo of a modifier with another resource.
/// </summary>
public sealed record ChangeLogoInModifierCommand(ModifierKey ModifierKey, string Name, IResourceItem ResourceItem);
