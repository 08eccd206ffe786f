/*
 * Clears the text of chosen cells in the data behind one data-driven page object and keeps each
 * cell's interior style. Resolve finds the page object by key, then rewrites the matching data
 * service. It blanks the cells one at a time, calculates formulas over the result through the data
 * broker, and injects the calculated data into the service. If no page object matches, the project
 * is returned as is.
 */
using System.Collections.Immutable;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.Processes.DataProcesses;

namespace Dratanor.Oak.Core.Processes.DataServiceProcesses;

public sealed class ClearTableObjectCellsProcess : IProcess<Project, Project>
{
    private readonly ImmutableArray<CellDataKey> _cellsToClear;
    private readonly IDataBroker _dataBroker;
    private readonly PageObjectKey _pageObjectKey;

    public ClearTableObjectCellsProcess(
        IDataBroker dataBroker,
        PageObjectKey tableObjectKey,
        ImmutableArray<CellDataKey> cellsToClear)
    {
        _pageObjectKey = tableObjectKey;
        _cellsToClear = cellsToClear;
        _dataBroker = dataBroker;
    }
    
    private IData GenerateUpdatedData(IData data)
    {
        var updatedData = data;
        
        // The data must be both writable and readable, because each cell's current style is read
        // before the cell is overwritten. If either is missing, InvalidOperationException is
        // thrown.
        if (updatedData is not IWritableData)
        {
            throw new InvalidOperationException("Data must be writable");
        }

        if (updatedData is not IReadableData)
        {
            throw new InvalidOperationException("Data must be readable");
        }

        foreach (var cellKey in _cellsToClear)
        {
            // Each SetCell result feeds the next iteration, so the cleared cells build up one
            // after another. An empty key list returns the input data.
            updatedData = UpdateCellData(updatedData as IWritableData, updatedData as IReadableData, cellKey);
        }

        return updatedData;
    }

    private IData UpdateCellData(IWritableData writeableData, IReadableData readableData, CellDataKey key)
    {
        var currentCell = readableData.GetCell(key);

        // The replacement cell has empty text and a null third argument but keeps the existing
        // interior style.
        return writeableData.SetCell(key, new ContentCell(Text.Empty, currentCell.InteriorStyle, null));
    }

    public Project Resolve(Project project)
    {
        IDataDrivenPageObject? pageObject = null;
        // The visitor returns every object unchanged and is used only to capture the object whose
        // key matches.
        ProjectVisitorModule.VisitPageObject<IDataDrivenPageObject>(project, x =>
        {
            if (x.Key != _pageObjectKey) return x;

            pageObject = x;
            
            return x;
        });

        if (pageObject == null)
        {
            return project;
        }

        var dataServiceKey = pageObject.DataSourceKey;
        project = ProjectVisitorModule.VisitDataService(project, x =>
        {
            if (x.Key != dataServiceKey)
            {
                return x;
            }
            
            var updatedData = GenerateUpdatedData(x.Data);

            // Formulas are calculated over the cleared data before injection, so the service
            // receives calculated values rather than the raw cleared cells.
            return new InjectNewDataIntoDataServiceProcess(new CalculateFormulasProcess(_dataBroker, dataServiceKey).Resolve(updatedData)).Resolve(x);
        });

        return project;
    }
}
