/*
 * A named option that pairs an id and a display name with a blending mode.
 */
using Dratanor.Library.BlendingModes;
using Dratanor.Library.Serializable.References;

namespace Dratanor.Oak.Core.OptionProviders;

public record BlendingModeDefinition(Key Id, string Name, IBlendingMode BlendingMode);
