using System.Collections.Immutable;
using Dratanor.Library.BlendingModes;
using Dratanor.Library.Serializable.References;

namespace Dratanor.Oak.Core.OptionProviders;

/// <summary>
/// Holds the blending modes a fill can use, keyed by their <see cref="BlendingMode"/> value: normal (the default, the
/// fill replaces what lies below), alpha and multiply.
/// </summary>
public sealed class BlendingModesRepository(ImmutableArray<BlendingModeDefinition> modes) : IBlendingModesRepository
{
    private static readonly BlendingModesRepository s_instance;

    private readonly ImmutableDictionary<Key, BlendingModeDefinition> _modes = modes.ToImmutableDictionary(x => x.Id);

    static BlendingModesRepository()
    {
        Normal = Create(BlendingMode.Copy, new CopyBlendingMode());
        AlphaBlending = Create(BlendingMode.Alpha, new AlphaBlendingMode());
        MultiplyBlending = Create(BlendingMode.Multiply, new MultiplyBlendingMode());
        s_instance = new(ImmutableArray.Create(Normal, AlphaBlending, MultiplyBlending));
    }

    private static BlendingModeDefinition Create(BlendingMode mode, IBlendingMode blendingMode)
        => new(Key.FromInt32((int)mode), blendingMode.Name, blendingMode);

    public static BlendingModeDefinition AlphaBlending { get; }

    public static Key DefaultKey => Normal.Id;

    public static BlendingModesRepository Instance => s_instance;

    public static BlendingModeDefinition MultiplyBlending { get; }

    public static BlendingModeDefinition Normal { get; }

    public IEnumerable<BlendingModeDefinition> Modes => modes;

    /// <summary>
    /// Throws KeyNotFoundException for an unknown key; call ValidateReference first when the key comes from stored
    /// data.
    /// </summary>
    public BlendingModeDefinition ResolveReference(Key key) => _modes[key];

    public bool ValidateReference(Key key) => _modes.ContainsKey(key);
}
