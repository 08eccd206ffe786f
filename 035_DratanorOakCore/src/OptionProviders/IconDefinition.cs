using Dratanor.Elements.VectorPath;

namespace Dratanor.Oak.Core.OptionProviders;

/// <summary>
/// An icon of the catalogue: its key, the name the gallery shows and sorts by, and its vector path
/// on a 24 by 24 box.
/// </summary>
public sealed record IconDefinition(IconKey Key, string Name, PathData PathData);
