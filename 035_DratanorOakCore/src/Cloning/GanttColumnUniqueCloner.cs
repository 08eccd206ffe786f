/*
 * Clones a Gantt column by replacing its structure key with a generated one through a key map.
 * GenerateKeyMap makes no entry for an empty key or for the description, comment, responsible and
 * plot column keys. With that map those four fixed columns keep their keys when cloned, while an
 * empty key gets a new key at clone time.
 */
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Cloning;

public sealed class GanttColumnUniqueCloner : IUniqueCloner<GanttColumn>
{
    private readonly IUniqueKeyGenerator<StructureDimensionKey> _keyGenerator;
    
    public GanttColumnUniqueCloner(IUniqueKeyGenerator<StructureDimensionKey> keyGenerator)
    {
        _keyGenerator = keyGenerator;
    }

    public GanttColumn CloneWithKeyMap(GanttColumn original, KeyMap keyMap)
    {
        // Structure key can be empty despite the interface. We want to use the key map here so we translate empty to something that exists in the key map.
        if (original.StructureKey.IsEmpty)
        {
            // No entry can exist for an empty key, so a new key is taken from the generator here.
            original = original with { StructureKey = _keyGenerator.GetNext() };
        }
        else if (keyMap.TryGet(original.StructureKey, out StructureDimensionKey newKey))
        {
            original = original with { StructureKey = newKey };
        }

        return original;
    }

    public KeyMap GenerateKeyMap(GanttColumn original)
    {
        var structure = original.StructureKey;
        if (structure.IsEmpty)
        {
            return KeyMap.Empty;
        }

        // The four fixed column keys get no entry, so a clone made with this map keeps them
        // exactly.
        if (structure == GanttColumn.DescriptionColumnKey)
        {
            return KeyMap.Empty;
        }

        if (structure == GanttColumn.CommentColumnKey)
        {
            return KeyMap.Empty;
        }

        if (structure == GanttColumn.ResponsibleColumnKey)
        {
            return KeyMap.Empty;
        }

        if (structure == GanttColumn.PlotColumnKey)
        {
            return KeyMap.Empty;
        }

        return KeyMap.Create(structure, _keyGenerator.GetNext());
    }
}
