using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Processes.StructureProcesses;

namespace Dratanor.Oak.Core.Tables.Naming {
    /// <summary>
    /// Provides names and descriptors for the dimensions of a table.
    /// </summary>
    public interface IDimensionNaming {
        /// <summary>
        /// Gets the name describing the dimension of the column.
        /// </summary>
        /// <param name="structureDimensionResult">Defines the structure of that dimension.</param>
        /// <returns>Excel column convention based column naming for referencing purposes.</returns>
        string GetColumnName(StructureDimensionResult structureDimensionResult);

        /// <summary>
        /// Provides the name descriptor for a column, followed by a preview of its values.
        /// </summary>
        /// <param name="structureDimensionResult">Provides the axis dimensional result 
        /// with potentially relevant naming information, including index and datakey.</param>
        string GetColumnValueSourceDescriptor(
            StructureDimensionResult structureDimensionResult,
            PipelineData data,
            int maxRows);

        /// <summary>
        /// Gets the name describing the dimension of the rows.
        /// </summary>
        /// <returns>Excel row convention based naming for referencing purposes.</returns>
        string GetRowName(StructureDimensionResult structureDimensionResult);

        /// <summary>
        /// Provides the name descriptor for a row, followed by a preview of its values.
        /// </summary>
        string GetRowValueSourceDescriptor(
            StructureDimensionResult structureDimensionResult,
            PipelineData data,
            int maxColumns);
    }
}
