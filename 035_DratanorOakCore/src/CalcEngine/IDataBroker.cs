/*
 * Calculation broker whose state is keyed by PageObjectKey. HasData, ClearData and RemoveData
 * manage that state, CalculateData evaluates tabular data with optional named external sheets, and
 * TryGetSpill reports the spill area covering a cell.
 */
namespace Dratanor.Oak.Core.CalcEngine
{
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Diagnostics.CodeAnalysis;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Library.Geometry;
    using Dratanor.Data.Infrastructure.Tabular;
    using global::Grunt.CalculationEngine;
    using global::Grunt.CalculationEngine.Evaluator;
    using global::Grunt.CalculationEngine.Primitives;

    public interface IDataBroker
    {
        bool HasData(PageObjectKey pageObjectKey);

        void ClearData(PageObjectKey pageObjectKey);

        void RemoveData(PageObjectKey pageObjectKey);

        /// <summary>
        /// externalSheets defaults to null and recalculateAll to false, so a plain call passes only
        /// the key and the data.
        /// </summary>
        ITabularData CalculateData(PageObjectKey pageObjectKey, ITabularData data, IEnumerable<(string SheetName, ITabularData Data)>? externalSheets = null, bool recalculateAll = false);

        bool TryGetSpill(PageObjectKey pageObjectKey, CellReference cell, [NotNullWhen(true)] out SpreadsheetEvaluationContext.SpillArea spillArea);
    }
}
