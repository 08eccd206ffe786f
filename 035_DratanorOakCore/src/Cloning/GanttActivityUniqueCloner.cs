/*
 * Clones a Gantt activity in two passes. GenerateKeyMap pairs a non-empty structure key with a
 * fresh one and merges in each process's map from the process cloner. CloneWithKeyMap then
 * rewrites the activity's structure key and each process through that map. The same process cloner
 * serves both passes, so the entries it generates are the ones it later looks up. No entry is ever
 * made for an empty structure key; the clone pass gives it a new key directly.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Cloning;

public sealed class GanttActivityUniqueCloner : 
    IUniqueCloner<GanttActivity>
{
    private readonly IUniqueCloner<GanttProcess> _ganttProcessUniqueCloner;
    private readonly IUniqueKeyGenerator<StructureDimensionKey> _structureDimensionUniqueKeyGenerator;

    public GanttActivityUniqueCloner(IUniqueCloner<GanttProcess> ganttProcessUniqueCloner, IUniqueKeyGenerator<StructureDimensionKey> structureDimensionUniqueKeyGenerator)
    {
        _ganttProcessUniqueCloner = ganttProcessUniqueCloner;
        _structureDimensionUniqueKeyGenerator = structureDimensionUniqueKeyGenerator;
    }
    
    /// <summary>
    /// Clones each process in list order with the same map, so the result keeps the input's count
    /// and order.
    /// </summary>
    private ImmutableList<GanttProcess> CloneWithKeyMap(ImmutableList<GanttProcess> processes, KeyMap keyMap)
    {
        var list = ImmutableList.CreateBuilder<GanttProcess>();
        foreach (var process in processes)
        {
            list.Add(_ganttProcessUniqueCloner.CloneWithKeyMap(process, keyMap));
        }

        return list.ToImmutable();
    }

    /// <summary>
    /// Merges each process's map into the shared builder; Builder.Add overwrites a duplicate old
    /// key, so the later process's entry wins.
    /// </summary>
    private void MapKeys(ImmutableList<GanttProcess> processes, KeyMap.Builder builder)
    {
        foreach (var process in processes)
        {
            builder.Add(_ganttProcessUniqueCloner.GenerateKeyMap(process));
        }
    }
    
    public GanttActivity CloneWithKeyMap(GanttActivity original, KeyMap keyMap)
    {
        // Structure key can be empty despite the interface. We want to use the key map here so we translate empty to something that exists in the key map.
        var structureKey = original.StructureKey;
        // An empty key has no map entry, so it takes a fresh key from the generator; a non-empty
        // key that is missing from the map is kept unchanged.
        if (structureKey.IsEmpty)
        {
            original = original with { StructureKey = _structureDimensionUniqueKeyGenerator.GetNext() };
        }
        else if (keyMap.TryGet(structureKey, out StructureDimensionKey newStructureKey))
        {
            original = original with { StructureKey = newStructureKey };
        }
        
        // Processes go to ImmutableList for the helper and back through ToFunctionalList, keeping
        // their order.
        original = original with { Processes = CloneWithKeyMap(original.Processes.ToImmutableList(), keyMap).ToFunctionalList() };
        return original;
    }

    public KeyMap GenerateKeyMap(GanttActivity original)
    {
        var builder = KeyMap.CreateBuilder();
        var structureKey = original.StructureKey;
        if (!structureKey.IsEmpty)
        {
            var newKey = _structureDimensionUniqueKeyGenerator.GetNext();
            builder.Add(original.StructureKey, newKey);
        }
        MapKeys(original.Processes.ToImmutableList(), builder);
        return builder.Create();
    }
}
