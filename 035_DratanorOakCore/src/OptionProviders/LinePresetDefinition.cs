/*
 * An option that pairs an id with a line preset and carries no display name of its own.
 */
using Dratanor.Library.Serializable.References;

namespace Dratanor.Oak.Core.OptionProviders;

public record LinePresetDefinition(Key Id, LinePreset Preset);
