/*
 * Immutable request pairing an existing Excel data service with a new import definition; both are
 * required, and a null for either throws ArgumentNullException in the constructor.
 */
using System;
using Dratanor.Data.DataServices;
using Dratanor.Data.Primitives.Excel;

namespace Dratanor.Oak.Core.Behavior.Commands
{
    public sealed class ReplaceDataServiceWithNewDefinitionCommand
    {
        public ReplaceDataServiceWithNewDefinitionCommand(ExcelDataService dataService, IExcelImportDefinition newDefinition)
        {
            DataService = dataService ?? throw new ArgumentNullException(nameof(dataService));
            NewDefinition = newDefinition ?? throw new ArgumentNullException(nameof(newDefinition));
        }

        public ExcelDataService DataService { get; }
        public IExcelImportDefinition NewDefinition { get; }
    }
}
