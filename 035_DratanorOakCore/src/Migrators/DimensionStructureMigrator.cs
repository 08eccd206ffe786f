using System.Linq;

using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.MigrationTypes;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Migrators;

public static class DimensionStructureMigrator
{
    public static DimensionStructure Migrate(LegacyDimensionStructure dimensionStructure)
    {
        var excludedDimensions = dimensionStructure.Excluded;
        // Source dimensions keep their position first; excluded dimensions are appended after them
        // as hidden entries.
        var sourceDimensionDefinitions = dimensionStructure.Dimensions;
        
        // Create a builder to build the new list of definitions
        var migratedDimensions = 
            System.Collections.Immutable.ImmutableArray.CreateBuilder<StructureDimensionDefinition>(
                dimensionStructure.Dimensions.Count + excludedDimensions.Count);

        // Add all source dimensions
        migratedDimensions.AddRange(sourceDimensionDefinitions);
        
        // We need to keep track of structure keys that are already used, so we don't
        // create any conflicts
        var usedStructureKeys =
            sourceDimensionDefinitions
                .Select(x => x.StructureKey) // We only need to check structure keys 
                .ToHashSet();
        
        // Add new "excluded" dimensions, which are simply just hidden dimensions
        foreach (var excluded in excludedDimensions)
        {
            // Migrate the source data key into a structure dimension key
            var structureKey = Structure.GenerateDeterministicStructureKey(excluded);
            
            // If the migrated structure key already exists in the source definitions,
            // simply add a new key instead as there may exist another excluded dimension
            // that migrates to the same structure key as this one
            if (usedStructureKeys.Contains(structureKey))
                structureKey = StructureDimensionKey.CreateUnique();
            
            // Each excluded dimension becomes a star-sized content dimension with the final flag
            // false.
            var definition = new StructureDimensionDefinition(structureKey, excluded, GridLength.Star, null, DimensionType.Content, false);
            
            migratedDimensions.Add(definition);
        }

        return
        (
            new DimensionStructure
            (
                migratedDimensions.MoveToImmutable(), System.Collections.Immutable.ImmutableHashSet.Create<StructureDimensionKey>(),
                dimensionStructure.SortingDefinition, dimensionStructure.FilterDefinition
            )
        );
    }
}
