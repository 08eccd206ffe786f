using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;

namespace Dratanor.Oak.Core.Cloning;

/// <summary>
/// Copies a bar by replacing its key; the bar holds no nested keyed elements.
/// </summary>
public sealed class GanttBarUniqueCloner : IUniqueCloner<GanttBar>
{
    private readonly IUniqueKeyGenerator<GanttBarKey> _keyGenerator;
    public GanttBarUniqueCloner(IUniqueKeyGenerator<GanttBarKey> keyGenerator)
    {
        _keyGenerator = keyGenerator;
    }

    public GanttBar CloneWithKeyMap(GanttBar original, KeyMap keyMap)
    {
        // Bar key can be empty despite the interface. We want to use the key map here so we translate empty to something that exists in the key map.
        if (original.Key.IsEmpty)
        {
            // Empty keys are never put in the map, so a new key is generated directly.
            original = original with { Key = _keyGenerator.GetNext() };
        }
        else if (keyMap.TryGet(original.Key, out GanttBarKey newKey))
        {
            original = original with { Key = newKey };
        }

        return original;
    }

    /// <summary>
    /// Returns the empty map for an empty key, so no entry maps from the empty value.
    /// </summary>
    public KeyMap GenerateKeyMap(GanttBar original)
    {
        var bar = original.Key;
        if (bar.IsEmpty)
        {
            return KeyMap.Empty;
        }

        return KeyMap.Create(bar, _keyGenerator.GetNext());
    }
}
