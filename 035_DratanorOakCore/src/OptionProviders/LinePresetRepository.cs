using System.Collections.Immutable;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Serializable.References;

namespace Dratanor.Oak.Core.OptionProviders;

/// <summary>
/// Holds the line presets (solid and the dash patterns), with the keys of the line options: the list order is the
/// display order, while the keys stay fixed (round dot has key 5 but comes second). The default is solid.
/// </summary>
public sealed class LinePresetRepository(ImmutableArray<LinePresetDefinition> lines) : ILinePresetRepository
{
    private readonly ImmutableDictionary<Key, LinePresetDefinition> _lines = lines.ToImmutableDictionary(x => x.Id);

    static LinePresetRepository()
    {
        ImmutableArray<LinePresetDefinition> lines =
        [
            new(Key.FromInt32(0), new LinePreset("Solid", Line.Solid)),
            new(Key.FromInt32(5), new LinePreset("Round Dot", new Line(1, 1))),
            new(Key.FromInt32(1), new LinePreset("Dot", new Line(1, 3))),
            new(Key.FromInt32(2), new LinePreset("Dash", new Line(2, 3))),
            new(Key.FromInt32(3), new LinePreset("Medium dash", new Line(4, 3))),
            new(Key.FromInt32(4), new LinePreset("Long dash", new Line(6, 3))),
        ];
        Default = lines[0];
        Instance = new(lines);
    }

    public static LinePresetDefinition Default { get; }

    public static Key DefaultKey => Default.Id;

    public static LinePresetRepository Instance { get; }

    public IEnumerable<LinePresetDefinition> Lines => lines;

    /// <summary>
    /// Throws KeyNotFoundException for an unknown key; call ValidateReference first when the key comes from stored
    /// data.
    /// </summary>
    public LinePresetDefinition ResolveReference(Key key) => _lines[key];

    public bool ValidateReference(Key key) => _lines.ContainsKey(key);
}
