/*
 * Clones a Gantt bracket by swapping its key for the one GenerateKeyMap paired with it, then
 * passing its position to the position cloner with the same map. The bracket's own map holds at
 * most its key, so a mapping for the position's activity key must come from a map the caller
 * merged in.
 */
using Dratanor.Oak.Core.DocumentModel.Keys;
using Dratanor.Oak.Core.Gantt;

namespace Dratanor.Oak.Core.Cloning;

public sealed class GanttBracketUniqueCloner : IUniqueCloner<GanttBracket>
{
    private readonly IUniqueCloner<IGanttBracketPosition> _ganttBracketPositionUniqueCloner;
    private readonly IUniqueKeyGenerator<GanttBracketKey> _keyGenerator;
    
    public GanttBracketUniqueCloner(IUniqueCloner<IGanttBracketPosition> ganttBracketPositionUniqueCloner, IUniqueKeyGenerator<GanttBracketKey> keyGenerator)
    {
        _ganttBracketPositionUniqueCloner = ganttBracketPositionUniqueCloner;
        _keyGenerator = keyGenerator;
    }

    public GanttBracket CloneWithKeyMap(GanttBracket original, KeyMap keyMap)
    {
        // Bracket key can be empty despite the interface. We want to use the key map here so we translate empty to something that exists in the key map.
        if (original.Key.IsEmpty)
        {
            // GenerateKeyMap makes no entry for an empty key, so a fresh key is drawn here
            // instead; a non-empty key with no entry stays as is.
            original = original with { Key = _keyGenerator.GetNext() };
        }
        else if (keyMap.TryGet(original.Key, out GanttBracketKey newKey))
        {
            original = original with { Key = newKey };
        }

        // The position is cloned with the same map after the key is settled.
        original = original with { Position = _ganttBracketPositionUniqueCloner.CloneWithKeyMap(original.Position, keyMap) };
        return original;
    }

    public KeyMap GenerateKeyMap(GanttBracket original)
    {
        var bracket = original.Key;
        // An empty key yields an empty map and is left to CloneWithKeyMap.
        if (bracket.IsEmpty)
        {
            return KeyMap.Empty;
        }

        return KeyMap.Create(bracket, _keyGenerator.GetNext());
    }
}
