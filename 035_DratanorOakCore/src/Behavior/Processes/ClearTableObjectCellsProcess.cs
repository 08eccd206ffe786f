/*
 * Blanks a set of cells in the dataset behind a data-driven page object. The process finds the
 * object and picks the data service whose key matches the object's data source key. It then writes
 * empty content into each listed cell while keeping that cell's interior style, and swaps a
 * service built from the updated data into the project. If the object or the service is missing,
 * the project is returned unchanged. If the data is not both readable and writable, an exception
 * is thrown.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.DataServiceProcesses;
using Dratanor.Data.DataServices;

namespace Dratanor.Oak.Core.Behavior.Processes
{
    /// <summary>
    /// This process clears values from a collection of cells in a table object underlying dataset.
    /// </summary>
    public sealed class ClearTableObjectCellsProcess : IProjectProcess
    {
        /// <summary>
        /// An empty array changes no cells, but the data service is still rebuilt and replaced.
        /// </summary>
        readonly ImmutableArray<CellDataKey> _cellsToClear;
        readonly PageObjectKey _pageObjectKey;


        /// <summary>
        /// Constructs the process.
        /// </summary>
        /// <param name="tableObjectKey">Key of the object to clear.</param>
        /// <param name="cellsToClear">Coordinates of the cell that needs to be set to `Empty`.</param>
        public ClearTableObjectCellsProcess(PageObjectKey tableObjectKey, ImmutableArray<CellDataKey> cellsToClear)
        {
            _pageObjectKey = tableObjectKey;
            _cellsToClear = cellsToClear;
        }

        IData GenerateUpdatedData(IData data)
        {
            var updatedData = data;
            var writableData = updatedData as IWritableData;
            var readableData = updatedData as IReadableData;
            if (writableData == null)
                throw new InvalidOperationException("Data must be writable");
            if (readableData == null)
                throw new InvalidOperationException("Data must be readable");

            // Each SetCell result feeds the next pass, so the clears build on each other. With
            // cells A and B, B is cleared in the data that already has A cleared.
            foreach (CellDataKey key in _cellsToClear)
            {
                updatedData = UpdateCellData(updatedData as IWritableData, updatedData as IReadableData, key);
            }

            return updatedData;
        }
        
        IData UpdateCellData(IWritableData writeableData, IReadableData readableData, CellDataKey key)
        {
            ContentCell cellToUpdate = readableData.GetCell(key);
            // The new cell holds only EmptyRun.Default, so its content is gone, but the original
            // InteriorStyle is carried over and the cell's formatting remains.
            return writeableData.SetCell(key, new ContentCell(EmptyRun.Default, cellToUpdate.InteriorStyle));
        }

        /// <inheritdoc />
        public Project ProcessProject(Project project)
        {
            var tableObjectFindResult = project.FindPageObject<IDataDrivenPageObject>(_pageObjectKey);
            if (!tableObjectFindResult.HasValue)
                return project;


            // Only the first service with a matching key is used.
            IDataService cellData = project.DataServices.FirstOrDefault(x => x.Key == tableObjectFindResult.Value.Result.DataSourceKey);
            if (cellData == null)
                return project;
            
            // GenerateUpdatedData runs before any project change, so if it throws, the project is
            // left untouched.
            var newDataServiceProcess = new InjectNewDataIntoDataServiceProcess(GenerateUpdatedData(cellData.Data));
            var updatedDataService = newDataServiceProcess.Resolve(cellData);
            return project.WithDataServices(project.DataServices.Replace(cellData, updatedDataService));
        }
    }
}
