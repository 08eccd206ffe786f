namespace Dratanor.Oak.Core.DocumentModel.Templating.TableObjectStyles
{
    using Dratanor.Data;
    using Dratanor.Data.DataServices;
    using Dratanor.Data.Infrastructure;


    /// <summary>
    /// Represents a <see cref="Core.DocumentModel.TableObject"/> that has no modifiers assigned to it.
    /// </summary>
    public sealed class EmptyTableObjectStyle :
        ITableObjectStyle
    {
        /// <summary>
        /// Gets the singular <see cref="EmptyTableObjectStyle"/> style instance.
        /// </summary>
        public static EmptyTableObjectStyle Instance { get; } = new EmptyTableObjectStyle();

        /// <inheritdoc />
        public TableObject ApplyStyle(TableObject tableObject, IReadableData data)
        {
            // This style adds no modifiers and no structure, so the table is returned exactly as
            // passed in and the data is ignored.
            return tableObject;
        }

        /// <inheritdoc />
        public IDataService CreateData(int columns, int rows)
        {
            // Generate the default embedded data.
            var embeddedData = EmbeddedData.CreateEmpty(columns, rows);

            // The grid is left empty with no header text, because this style defines no header row
            // that would need labels.
            return EmbeddedDataService.Create(DataServiceKey.CreateUnique(), embeddedData);
        }
    }
}
