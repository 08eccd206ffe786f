using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;

namespace Dratanor.Oak.Core.Cloning;

public sealed class GanttProcessUniqueCloner : IUniqueCloner<GanttProcess>
{
    private readonly IUniqueKeyGenerator<GanttProcessKey> _keyGenerator;
    
    public GanttProcessUniqueCloner(IUniqueKeyGenerator<GanttProcessKey> keyGenerator)
    {
        _keyGenerator = keyGenerator;
    }

    public GanttProcess CloneWithKeyMap(GanttProcess original, KeyMap keyMap)
    {
        // Process key can be empty despite the interface. We want to use the key map here so we translate empty to something that exists in the key map.
        if (original.Key.IsEmpty)
        {
            original = original with { Key = _keyGenerator.GetNext() };
        }
        else if (keyMap.TryGet(original.Key, out GanttProcessKey newKey))
        {
            original = original with { Key = newKey };
        }

        return original;
    }

    public KeyMap GenerateKeyMap(GanttProcess original)
    {
        var process = original.Key;
        if (process.IsEmpty)
        {
            return KeyMap.Empty;
        }

        return KeyMap.Create(process, _keyGenerator.GetNext());
    }
}
